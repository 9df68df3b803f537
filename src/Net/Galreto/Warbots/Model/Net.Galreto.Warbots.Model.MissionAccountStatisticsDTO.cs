/*
 * Converts MissionAccountStatistics to and from a fixed 33-byte record: a null-flag byte followed
 * by eight 4-byte integers. ToObject and ToArray share the same hard-coded offsets, so a field
 * moved in one must move in the other. Decoded objects come from a small object pool, and whole
 * buffers come from a byte-array pool built with GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionAccountStatisticsTransformer
	{
		public static MissionAccountStatistics ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionAccountStatistics ToObject(byte[] array, int offset)
		{
			// A flag of 1 marks a null object; any other value, including 0, is read as present.
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			// Each counter sits 4 bytes after the previous one, at offsets 1, 5, 9 … 29, so the
			// last one ends at byte 33.
			returnValue.SpawnedAbo = Deserializator.ReadInteger(array, offset + 1);
			returnValue.CreatedBuildings = Deserializator.ReadInteger(array, offset + 5);
			returnValue.SpawnedStaticBonusBoxes = Deserializator.ReadInteger(array, offset + 9);
			returnValue.ResourcePointsCount = Deserializator.ReadInteger(array, offset + 13);
			returnValue.KilledAbo = Deserializator.ReadInteger(array, offset + 17);
			returnValue.DestroyedBuildings = Deserializator.ReadInteger(array, offset + 21);
			returnValue.CollectedStaticBonusBoxes = Deserializator.ReadInteger(array, offset + 25);
			returnValue.CreatedRigs = Deserializator.ReadInteger(array, offset + 29);

			return returnValue;
		}

		public static void ToArray(MissionAccountStatistics obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			Serializator.WriteInteger(array, obj.SpawnedAbo, offset + 1);
			Serializator.WriteInteger(array, obj.CreatedBuildings, offset + 5);
			Serializator.WriteInteger(array, obj.SpawnedStaticBonusBoxes, offset + 9);
			Serializator.WriteInteger(array, obj.ResourcePointsCount, offset + 13);
			Serializator.WriteInteger(array, obj.KilledAbo, offset + 17);
			Serializator.WriteInteger(array, obj.DestroyedBuildings, offset + 21);
			Serializator.WriteInteger(array, obj.CollectedStaticBonusBoxes, offset + 25);
			Serializator.WriteInteger(array, obj.CreatedRigs, offset + 29);
		}


		#region Optimization

		private static readonly ObjectPool<MissionAccountStatistics> ObjectsPool = new ObjectPool<MissionAccountStatistics>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionAccountStatistics obj)
		{
			// The buffer comes from ArraysPool, which was built with GetArraySize(), and is filled
			// from index 0.
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			return 33;
		}

		#endregion

	}
}
