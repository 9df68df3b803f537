/*
 * Encodes primitives, nullable primitives, strings and dates into a caller-supplied byte array at
 * a caller-chosen offset, most significant byte first. Nullable writers put a marker byte before
 * the value: 0 means a value follows and 1 means null, so a null takes one byte and a value takes
 * its width plus one. None of the methods return the bytes written, so the caller must reserve
 * room and advance its own offset. WriteDate reuses WriteLongObject, and WriteFloat reuses
 * WriteInteger.
 */
using System;

namespace Net.Galreto.Warbots.Serialization
{
	/// <summary>
	/// Class with static methods to write values to byte arrays.
	/// </summary>
	public class Serializator
	{	
		public Serializator ()
		{
		}
		
		/// <summary>
		/// Writes the date as unix time. A null date is written as a null marker.
		/// </summary>
		/// <param name="writeBuffer">Write buffer.</param>
		/// <param name="v">The date value.</param>
		/// <param name="offset">Offset.</param>
		public static void WriteDate (byte[] writeBuffer, DateTime? v, int offset)
		{
			// A date takes nine bytes (the marker plus the eight-byte long from ToUnixTime), and a
			// null date takes one.
			WriteLongObject (writeBuffer, v.HasValue ? v.Value.ToUnixTime () : (long?)null, offset);
		}
		
		public static void WriteBoolean (byte[] writeBuffer, bool v, int offset)
		{
			writeBuffer [offset] = v ? (byte)1 : (byte)0;
		}

		public static void WriteBooleanObject (byte[] writeBuffer, bool? v, int offset)
		{
			// Unlike the other nullable writers, this packs presence and value into one byte: 0 is
			// false, 1 is true and 2 is null.
			if (v == null)
				writeBuffer [offset] = 2;
			else
				writeBuffer [offset] = v == true ? (byte)1 : (byte)0;
		}

		public static void WriteByte (byte[] writeBuffer, byte v, int offset)
		{
			writeBuffer [offset] = v;
		}

		public static void WriteByteObject (byte[] writeBuffer, byte? v, int offset)
		{
			if (v == null) {
				// Only the marker is written for null, so a reader must check it before deciding
				// whether a second byte belongs to this field.
				writeBuffer [offset] = 1;
			} else {
				writeBuffer [offset] = 0;
				writeBuffer [offset + 1] = (byte)v;
			}
		}

		public static void WriteShort (byte[] writeBuffer, short v, int offset)
		{
			// For example, 0x1234 is written as 0x12 and then 0x34.
			writeBuffer [offset] = (byte)(((v) >> 8) & 0xFF);
			writeBuffer [offset + 1] = (byte)((v) & 0xFF);
		}

		public static void WriteShortObject (byte[] writeBuffer, short? v, int offset)
		{
			if (v == null)
				writeBuffer [offset] = 1;
			else {
				short d = (short)v;
				writeBuffer [offset] = 0;
				writeBuffer [offset + 1] = (byte)(((d) >> 8) & 0xFF);
				writeBuffer [offset + 2] = (byte)((d) & 0xFF);
			}	
		}

		public static void WriteInteger (byte[] writeBuffer, int v, int offset)
		{
			// For example, 258 (0x00000102) is written as 00 00 01 02.
			writeBuffer [offset] = (byte)((v >> 24) & 0xFF);
			writeBuffer [offset + 1] = (byte)((v >> 16) & 0xFF);
			writeBuffer [offset + 2] = (byte)((v >> 8) & 0xFF);
			writeBuffer [offset + 3] = (byte)((v >> 0) & 0xFF);
		}

		public static void WriteIntegerObject (byte[] writeBuffer, int? v, int offset)
		{
			if (v == null)
				writeBuffer [offset] = 1;
			else {
				int d = (int)v;
				writeBuffer [offset] = 0;
				writeBuffer [offset + 1] = (byte)((d >> 24) & 0xFF);
				writeBuffer [offset + 2] = (byte)((d >> 16) & 0xFF);
				writeBuffer [offset + 3] = (byte)((d >> 8) & 0xFF);
				writeBuffer [offset + 4] = (byte)((d >> 0) & 0xFF);
			}	
		}

		public static void WriteLong (byte[] writeBuffer, long v, int offset)
		{
			// The byte cast keeps only the low eight bits of each shift, so no mask is needed.
			writeBuffer [offset] = (byte)(v >> 56);
			writeBuffer [offset + 1] = (byte)(v >> 48);
			writeBuffer [offset + 2] = (byte)(v >> 40);
			writeBuffer [offset + 3] = (byte)(v >> 32);
			writeBuffer [offset + 4] = (byte)(v >> 24);
			writeBuffer [offset + 5] = (byte)(v >> 16);
			writeBuffer [offset + 6] = (byte)(v >> 8);
			writeBuffer [offset + 7] = (byte)(v >> 0);
		}

		public static void WriteLongObject (byte[] writeBuffer, long? v, int offset)
		{
			if (v == null)
				writeBuffer [offset] = 1;
			else {
				long d = (long)v;
				writeBuffer [offset] = 0;
				writeBuffer [offset + 1] = (byte)(d >> 56);
				writeBuffer [offset + 2] = (byte)(d >> 48);
				writeBuffer [offset + 3] = (byte)(d >> 40);
				writeBuffer [offset + 4] = (byte)(d >> 32);
				writeBuffer [offset + 5] = (byte)(d >> 24);
				writeBuffer [offset + 6] = (byte)(d >> 16);
				writeBuffer [offset + 7] = (byte)(d >> 8);
				writeBuffer [offset + 8] = (byte)(d >> 0);
			}	
		}

		/// <summary>
		/// Writes the string to byte[] with given offset, string length will be written and then whole string, converted for 2-bytes characters
		/// </summary>
		/// <param name="array">Destinamation array</param>
		/// <param name="str">Source string</param>
		/// <param name="offset">Offset to write</param>
		/// <param name="maxSize">Max size of array</param>
		public static void WriteString (byte[] array, string str, int offset, int maxSize)
		{
			// The 254,254 pair stands where the length would go; its high byte 0xFE can't come
			// from a non-negative short length, whose high byte is at most 0x7F.
			if (str == null) {
				array [offset] = 254;
				array [offset + 1] = 254;
				return;
			}
			
			// A string longer than maxSize is cut to maxSize - 1 characters, so with maxSize 10 a
			// 12-character string keeps 9. A string of exactly maxSize is kept whole.
			if (str.Length > maxSize) {
				str = str.Substring (0, maxSize - 1);
			}
			
			// The field occupies 2 + 2 * length bytes: the length, then each UTF-16 code unit high
			// byte first.
			WriteShort (array, (short)str.Length, offset);
			
			for (int i = 0; i < str.Length; i++) {
				int start_idx = i * 2;
				int v = str [i];
				array [start_idx + 2 + offset] = (byte)((v >> 8) & 0xFF);
				array [start_idx + 3 + offset] = (byte)((v) & 0xFF);
			}
		}

		public static void WriteFloat (byte[] writeBuffer, float v, int offset)
		{
			int value = FloatToIntBits (v);
			WriteInteger (writeBuffer, value, offset);
		}

		public static int FloatToIntBits (float f)
		{
			// Both BitConverter calls use the machine's byte order, so the int carries the float's
			// IEEE 754 bits unchanged.
			Byte[] bytes = BitConverter.GetBytes (f);
			return BitConverter.ToInt32 (bytes, 0);
		}

		public static void WriteFloatObject (byte[] writeBuffer, float? v, int offset)
		{
			// A value takes five bytes (the marker, then the four float bits), and null takes one.
			if (v != null) {
				writeBuffer [offset] = 0;
				WriteFloat (writeBuffer, (float)v, offset + 1);
			} else
				writeBuffer [offset] = 1;
		}
	}
}
