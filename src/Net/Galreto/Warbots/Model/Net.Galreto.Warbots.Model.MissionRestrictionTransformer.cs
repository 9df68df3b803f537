/*
 * Converts MissionRestriction to a 206-byte record: a null flag, then Type as a 3-byte nullable
 * short at offset 1, then Param in a string slot that runs from offset 4 to the end.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionRestrictionTransformer
	{
		public static MissionRestriction ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionRestriction ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			{
				var getInt16 = Deserializator.ReadShortObject(array, offset + 1);
				if (getInt16 == null)
				returnValue.Type = null;
				else
				returnValue.Type = (MissionRestrictionType)(int)getInt16;
			}
			returnValue.Param = Deserializator.ReadString(array, offset + 4);

			return returnValue;
		}

		public static void ToArray(MissionRestriction obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			Int16? Int16;
			Int16 = null;
			if (obj.Type != null)
			{
				Int16 = (Int16)(int)obj.Type;
			}
			Serializator.WriteShortObject(array, Int16, offset + 1);
			// Param is written with a limit of 100, and its slot runs from byte 4 to byte 206,
			// which is 202 bytes.
			Serializator.WriteString(array, obj.Param, offset + 4, 100);
		}


		#region Optimization

		private static readonly ObjectPool<MissionRestriction> ObjectsPool = new ObjectPool<MissionRestriction>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionRestriction obj)
		{
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			// 1 + 3 + 202 = 206.
			return 206;
		}

		#endregion

	}
}
