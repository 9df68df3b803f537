/*
 * Converts a WarbotRentFilterDTO to and from a one-byte record that holds only the null flag.
 * Because the class has no fields, ToObject just returns a pooled instance and ToArray writes
 * nothing after the flag.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotRentFilterDTOTransformer {

	 	private static readonly ObjectPool<WarbotRentFilterDTO> ObjectsPool = new ObjectPool<WarbotRentFilterDTO>(2);

	    	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarbotRentFilterDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarbotRentFilterDTO ToObject (byte[] array, int offset)
		{
			// A flag of 1 gives null, and any other value gives a pooled instance.
			if (array[offset] == 1)        		    return null;

			var item = ObjectsPool.Get();


			return item;
		}

		public static void ToArray(WarbotRentFilterDTO obj, byte[] array, int offset) {

			if (obj == null) { 
				array[offset] = 1; 
			} else { 
				array[offset] = 0;
			}
		}

		public static byte[] ToArray(WarbotRentFilterDTO obj) 
		{
			byte[] array = ArraysPool.Get();

			ToArray(obj, array, 0);

			return array;
		}

		public static int GetArraySize()
		{
			// The record size is just the single flag byte.
			return 1;
		}
	}
}
