/*
 * Converts a WarehouseInfoDTO to and from a 17-byte record. Byte 0 is a null flag and the two
 * 8-byte longs follow at 1 and 9. Objects come from an ObjectPool and arrays from a ByteArrayPool,
 * both created with 2.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarehouseInfoDTOTransformer {

	 	private static readonly ObjectPool<WarehouseInfoDTO> ObjectsPool = new ObjectPool<WarehouseInfoDTO>(2);

	    	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarehouseInfoDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarehouseInfoDTO ToObject (byte[] array, int offset)
		{
			// A flag of 1 gives null, and any other value means the two longs follow.
			if (array[offset] == 1)        		    return null;

			var item = ObjectsPool.Get();


			// CellsCapacity takes bytes 1–8 and CellsFree bytes 9–16, the same offsets ToArray
			// writes.
			item.CellsCapacity = Deserializator.ReadLong(array, offset + 1);			item.CellsFree = Deserializator.ReadLong(array, offset + 9);
			return item;
		}

		public static void ToArray(WarehouseInfoDTO obj, byte[] array, int offset) {

			if (obj == null) { 
				// For null only the flag is written, leaving the other 16 bytes untouched.
				array[offset] = 1; 
			} else { 
				array[offset] = 0;
				Serializator.WriteLong(array, obj.CellsCapacity, offset + 1);				Serializator.WriteLong(array, obj.CellsFree, offset + 9);
			}
		}

		public static byte[] ToArray(WarehouseInfoDTO obj) 
		{
			byte[] array = ArraysPool.Get();

			ToArray(obj, array, 0);

			return array;
		}

		/// <summary>
		/// One flag byte plus two 8-byte longs gives 17.
		/// </summary>
		public static int GetArraySize()
		{
			return 17;
		}
	}
}
