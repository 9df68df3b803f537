/*
 * Converts a TierResearchInfoDTO to and from a fixed 58-byte record. Byte 0 is a null flag: 1
 * means null and any other value means present. Twelve 4-byte integers follow at offsets 1 to 48
 * as total/researched pairs for each module kind, then a nullable integer in bytes 49 to 53 and
 * one more integer at 54. ToObject and ToArray use the same offset table, so a change on one side
 * must be mirrored on the other and in GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class TierResearchInfoDTOTransformer
	{
	    private static readonly ObjectPool<TierResearchInfoDTO> ObjectsPool = new ObjectPool<TierResearchInfoDTO>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static TierResearchInfoDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static TierResearchInfoDTO ToObject (byte[] array, int offset)
		{
		    // A flag of 1 returns null before the pool is touched.
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			var obj = ObjectsPool.Get();
			
			obj.TotalChasises = Deserializator.ReadInteger ( array, offset + 1 );
			obj.ResearchedChasises = Deserializator.ReadInteger ( array, offset + 5 );
			obj.TotalBodies = Deserializator.ReadInteger ( array, offset + 9 );
			obj.ResearchedBodies = Deserializator.ReadInteger ( array, offset + 13 );
			obj.TotalScanners = Deserializator.ReadInteger ( array, offset + 17 );
			obj.ResearchedScanners = Deserializator.ReadInteger ( array, offset + 21 );
			obj.TotalHands = Deserializator.ReadInteger ( array, offset + 25 );
			obj.ResearchedHands = Deserializator.ReadInteger ( array, offset + 29 );
			obj.TotalGuns = Deserializator.ReadInteger ( array, offset + 33 );
			obj.ResearchedGuns = Deserializator.ReadInteger ( array, offset + 37 );
			obj.TotalMineModules = Deserializator.ReadInteger ( array, offset + 41 );
			obj.ResearchedMineModules = Deserializator.ReadInteger ( array, offset + 45 );
			// The nullable integer slot is 5 bytes, one more than a plain integer, so the next
			// field starts at 54 rather than 53.
			obj.GradesToOpenNextTier = Deserializator.ReadIntegerObject ( array, offset + 49 );
			obj.ResearchedGrades = Deserializator.ReadInteger ( array, offset + 54 );
			
			return obj;
		}

		public static void ToArray (TierResearchInfoDTO obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				// A null object writes only this flag byte; the other 57 bytes of the slot keep
				// whatever they held.
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			Serializator.WriteInteger ( array, obj.TotalChasises, offset + 1 );
			Serializator.WriteInteger ( array, obj.ResearchedChasises, offset + 5 );
			Serializator.WriteInteger ( array, obj.TotalBodies, offset + 9 );
			Serializator.WriteInteger ( array, obj.ResearchedBodies, offset + 13 );
			Serializator.WriteInteger ( array, obj.TotalScanners, offset + 17 );
			Serializator.WriteInteger ( array, obj.ResearchedScanners, offset + 21 );
			Serializator.WriteInteger ( array, obj.TotalHands, offset + 25 );
			Serializator.WriteInteger ( array, obj.ResearchedHands, offset + 29 );
			Serializator.WriteInteger ( array, obj.TotalGuns, offset + 33 );
			Serializator.WriteInteger ( array, obj.ResearchedGuns, offset + 37 );
			Serializator.WriteInteger ( array, obj.TotalMineModules, offset + 41 );
			Serializator.WriteInteger ( array, obj.ResearchedMineModules, offset + 45 );
			Serializator.WriteIntegerObject ( array, obj.GradesToOpenNextTier, offset + 49 );
			Serializator.WriteInteger ( array, obj.ResearchedGrades, offset + 54 );
		}
	
		/// <summary>
		/// Fills a buffer from ArraysPool, which was created with GetArraySize() as its size,
		/// starting at index 0, and returns that same buffer.
		/// </summary>
		public static byte[] ToArray (TierResearchInfoDTO obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		/// <summary>
		/// 58 = 1 flag + 12 × 4 integer bytes + 5 nullable-integer bytes + 4 bytes.
		/// TotalResearchInfoDTOTransformer hard-codes this same value as its stride.
		/// </summary>
		public static int GetArraySize()
		{
			return 58;
		}
	}
}
