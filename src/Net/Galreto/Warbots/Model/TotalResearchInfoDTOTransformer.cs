/*
 * Serializes a TotalResearchInfoDTO by passing each tier to TierResearchInfoDTOTransformer at a
 * 58-byte stride. Reading a present array always rebuilds exactly six slots. A written array
 * longer than six loses its extra entries, and a shorter one comes back padded to six.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Layout: object flag, then an array flag, then six tier records.
	/// </summary>
	public class TotalResearchInfoDTOTransformer
	{
	    private static readonly ObjectPool<TotalResearchInfoDTO> ObjectsPool = new ObjectPool<TotalResearchInfoDTO>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static TotalResearchInfoDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static TotalResearchInfoDTO ToObject (byte[] array, int offset)
		{
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			var obj = ObjectsPool.Get();
			
			// This second flag covers the array itself and is separate from the object flag at
			// offset.
			if( array[offset + 1] == (byte)1 )
			{
				obj.TiersInfo = null;
			}
			else
			{
				// Always six tiers; a shorter array on write has its trailing slots written as
				// zeroed tiers.
				obj.TiersInfo = new TierResearchInfoDTO[6];
				
				int i = 0;
				for ( int j = 0; j < 6 ; j ++ )
				{
					// Slot j starts at offset + 2 + 58·j. For j = 5 that is offset+292, ending at
					// offset+349, the last of the 350 bytes. A slot whose own flag is 1 becomes a
					// null element.
					var dto = (TierResearchInfoDTOTransformer.ToObject ( array, offset + 2 + i ));
					obj.TiersInfo[j] = dto;
					
					i += 58;
				}
			}
			
			return obj;
		}

		public static void ToArray (TotalResearchInfoDTO obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			if( obj.TiersInfo == null )
			{
				array[offset + 1] = 1;
			}
			else
			{
				array[offset + 1] = 0;
				
				int i = 0;
				int j = 0;
				foreach ( var temp in obj.TiersInfo )
				{
					// A null element is passed through as is, and the tier transformer writes only
					// its flag byte 1.
					TierResearchInfoDTOTransformer.ToArray ( temp, array, offset + 2 + i );
					i += 58;
					j ++;
					
					// Entries past the sixth are not written, keeping every write within 2 + 6 ×
					// 58 bytes.
					if( j >= 6 )
					{
						break;
					}
				}
				
				for ( ; j < 6 ; j ++ )
				{
					// Example: with three tiers, j is 3 here and slots 3 to 5 are cleared,
					// covering bytes offset+176 to offset+349.
					System.Array.Clear ( array, offset + 2 + i, 58 );
					i += 58;
				}
			}
		}
	
		public static byte[] ToArray (TotalResearchInfoDTO obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		/// <summary>
		/// 350 = 2 flags + 6 x 58 (348).
		/// </summary>
		public static int GetArraySize()
		{
			return 350;
		}
	}
}
