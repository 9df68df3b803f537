/*
 * Encodes MissionCompleteResultDTO as a 5226-byte record and decodes it back. After the null-flag
 * byte, eight nullable longs take 9-byte slots at offsets 1 to 72. The artifact set follows with
 * its own null flag, a 2-byte count and up to 50 fixed 103-byte String50 slots, which
 * String50Transformer fills. Reading and writing must agree on these offsets exactly.
 */
using Net.Galreto.Warbots.Serialization;
 using System.Linq;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionCompleteResultDTOTransformer
	{
		public static MissionCompleteResultDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionCompleteResultDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			returnValue.ReputationEarthChildren = Deserializator.ReadLongObject(array, offset + 1);
			returnValue.ReputationKepler = Deserializator.ReadLongObject(array, offset + 10);
			returnValue.ReputationSpaceBrothers = Deserializator.ReadLongObject(array, offset + 19);
			returnValue.ReputationRaleneaUnion = Deserializator.ReadLongObject(array, offset + 28);
			returnValue.Gold = Deserializator.ReadLongObject(array, offset + 37);
			returnValue.Silver = Deserializator.ReadLongObject(array, offset + 46);
			returnValue.Gas = Deserializator.ReadLongObject(array, offset + 55);
			returnValue.Ore = Deserializator.ReadLongObject(array, offset + 64);
			// ArtifactIds layout: the flag is at 73, the count at 74-75 and the first item at 76
			// (73 + 3), so item n starts at 76 + 103n.
			if (array[offset + 73] == 1) 
				returnValue.ArtifactIds = null;
			else
			{
				returnValue.ArtifactIds = new System.Collections.Generic.HashSet<String50>();
				var artifactIdsCount = Deserializator.ReadShort(array, offset + 74);
				var offsetArtifactIds = 3;
				// At most 50 items are read even if the stored count is larger, and duplicate ids
				// read back collapse into one entry of the HashSet.
				for (var i = 0; i < artifactIdsCount && i < 50; i ++)
				{
					var item = String50Transformer.ToObject(array, offset + 73 + offsetArtifactIds);
					returnValue.ArtifactIds.Add(item);
					offsetArtifactIds += 103;
				}
			}

			return returnValue;
		}

		public static void ToArray(MissionCompleteResultDTO obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			Serializator.WriteLongObject(array, obj.ReputationEarthChildren, offset + 1);
			Serializator.WriteLongObject(array, obj.ReputationKepler, offset + 10);
			Serializator.WriteLongObject(array, obj.ReputationSpaceBrothers, offset + 19);
			Serializator.WriteLongObject(array, obj.ReputationRaleneaUnion, offset + 28);
			Serializator.WriteLongObject(array, obj.Gold, offset + 37);
			Serializator.WriteLongObject(array, obj.Silver, offset + 46);
			Serializator.WriteLongObject(array, obj.Gas, offset + 55);
			Serializator.WriteLongObject(array, obj.Ore, offset + 64);
			if (obj.ArtifactIds == null)
			{
				array[offset + 73] = 1;
			}
			else
			{
				array[offset + 73] = 0;
				var ArtifactIdsCount = obj.ArtifactIds.Count;
				// The full Count of the set is written here, while the loop below stops after 50
				// items, which matches the reader's cap.
				Serializator.WriteShort(array, (short)ArtifactIdsCount, offset + 74);
				var offsetArtifactIds = 3;
				var count = 0;
				foreach (var elem in obj.ArtifactIds)
				{
					String50Transformer.ToArray(elem, array, offset + 73 + offsetArtifactIds);
					offsetArtifactIds += 103;
					count += 1;
					if (count == 50)
						break;
				}
			}
		}


		#region Optimization

		private static readonly ObjectPool<MissionCompleteResultDTO> ObjectsPool = new ObjectPool<MissionCompleteResultDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionCompleteResultDTO obj)
		{
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			// 76 bytes of header and scalars plus 50 × 103 bytes of artifact slots = 5226.
			return 5226;
		}

		#endregion

	}
}
