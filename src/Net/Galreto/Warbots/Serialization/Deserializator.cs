/*
 * Decodes primitive values from a byte array at a given offset, most significant byte first. Each
 * method only reads and returns; the caller moves the offset on by the size it already knows. That
 * size is 1 for a byte or boolean, 2, 4 and 8 for short, int and long, and 1 more for the marker
 * of a nullable value. No bounds are checked, so a short array throws IndexOutOfRangeException.
 */
using System;

namespace Net.Galreto.Warbots.Serialization
{
    /// <summary>
    /// Reads the values that Serializator writes: big-endian numbers; a nullable value starts
    /// with a marker byte, 1 for null and 0 when the value follows.
    /// </summary>
    public static class Deserializator
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static bool ReadBoolean(byte[] array, int offset)
        {
            // Any nonzero byte reads as true.
            return array[offset] != 0;
        }

        public static byte ReadByte(byte[] array, int offset)
        {
            return array[offset];
        }

        public static short ReadShort(byte[] array, int offset)
        {
            // Bytes 0x01, 0x2C give 0x012C = 300; bytes 0xFF, 0xFE give 0xFFFE, which the cast to
            // short turns into -2.
            return (short)((array[offset] << 8) | array[offset + 1]);
        }

        public static short? ReadShortObject(byte[] array, int offset)
        {
            // Any marker other than 1 is taken to mean that a value follows.
            if (array[offset] == 1)
            {
                return null;
            }
            return ReadShort(array, offset + 1);
        }

        public static int ReadInteger(byte[] array, int offset)
        {
            return (array[offset] << 24) | (array[offset + 1] << 16) | (array[offset + 2] << 8) | array[offset + 3];
        }

        public static int? ReadIntegerObject(byte[] array, int offset)
        {
            if (array[offset] == 1)
            {
                return null;
            }
            return ReadInteger(array, offset + 1);
        }

        public static long ReadLong(byte[] array, int offset)
        {
            // The uint casts stop the low word's sign bit from spreading. Without them, a low word
            // of 0x80000000 would fill the top 32 bits with ones.
            return ((long)(uint)ReadInteger(array, offset) << 32) | (uint)ReadInteger(array, offset + 4);
        }

        public static long? ReadLongObject(byte[] array, int offset)
        {
            if (array[offset] == 1)
            {
                return null;
            }
            return ReadLong(array, offset + 1);
        }

        public static float ReadFloat(byte[] array, int offset)
        {
            // The int's bits are reinterpreted as an IEEE 754 single, not converted numerically,
            // so 0x3F800000 reads as 1.0.
            return BitConverter.Int32BitsToSingle(ReadInteger(array, offset));
        }

        public static float? ReadFloatObject(byte[] array, int offset)
        {
            if (array[offset] == 1)
            {
                return null;
            }
            return ReadFloat(array, offset + 1);
        }

        /// <summary>
        /// A 2-byte length, then that many UTF-16 code units of 2 bytes each; a length slot of
        /// 254, 254 is a null string.
        /// </summary>
        public static string ReadString(byte[] array, int offset)
        {
            if (array[offset] == 254 && array[offset + 1] == 254)
            {
                return null;
            }
            // The length is read as unsigned, so it can reach 65535. A string takes 2 + 2 × length
            // bytes: "hi" takes 6.
            int length = (ushort)ReadShort(array, offset);
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = (char)ReadShort(array, offset + 2 + i * 2);
            }
            return new string(chars);
        }

        /// <summary>
        /// A nullable long of milliseconds since 1970-01-01 (DateTimeExt.ToUnixTime).
        /// </summary>
        public static DateTime? ReadDate(byte[] array, int offset)
        {
            long? ms = ReadLongObject(array, offset);
            if (ms == null)
            {
                return null;
            }
            // The result keeps DateTimeKind.Utc from the epoch; a value of 1000 gives one second
            // after it.
            return UnixEpoch.AddTicks(ms.Value * TimeSpan.TicksPerMillisecond);
        }
    }
}
