/*
 * Converts a WarbotsGroupDTO to and from a 103-byte record: a null flag followed by the name.
 * Objects and arrays come from pools created with 2.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotsGroupDTOTransformer {

	 	private static readonly ObjectPool<WarbotsGroupDTO> ObjectsPool = new ObjectPool<WarbotsGroupDTO>(2);

	    	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarbotsGroupDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarbotsGroupDTO ToObject (byte[] array, int offset)
		{
			// A flag of 1 gives null. Otherwise the name is read from byte 1.
			if (array[offset] == 1)        		    return null;

			var item = ObjectsPool.Get();


			item.Name = Deserializator.ReadString(array, offset + 1);
			return item;
		}

		public static void ToArray(WarbotsGroupDTO obj, byte[] array, int offset) {

			if (obj == null) { 
				array[offset] = 1; 
			} else { 
				array[offset] = 0;
				// Name is written with a limit of 50 into bytes 1–102.
				Serializator.WriteString(array, obj.Name, offset + 1, 50);
			}
		}

		public static byte[] ToArray(WarbotsGroupDTO obj) 
		{
			byte[] array = ArraysPool.Get();

			ToArray(obj, array, 0);

			return array;
		}

		/// <summary>
		/// One flag byte plus 102 name bytes.
		/// </summary>
		public static int GetArraySize()
		{
			return 103;
		}
	}
}
