/*
 * Converts a GoldProductDTO to and from a fixed 116-byte record. The layout is a null flag, a
 * 102-byte id slot limited to 50 characters, a 4-byte price at 103, and a 9-byte nullable long at
 * 107. A flag byte of 1 yields null, and any other value is decoded.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GoldProductDTOTransformer {

		private static readonly ObjectPool<GoldProductDTO> ObjectsPool = new ObjectPool<GoldProductDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GoldProductDTO ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GoldProductDTO ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GoldProductDTO obj = ObjectsPool.Get();
			obj.Id = Deserializator.ReadString(array, offset + 1);
			obj.Price = Deserializator.ReadInteger(array, offset + 103);
			// 107 + 9 = 116, which matches GetArraySize, so this is the final field.
			obj.SocialnetProdId = Deserializator.ReadLongObject(array, offset + 107);
			return obj;
		}
		
		public static void ToArray(GoldProductDTO obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				Serializator.WriteString(array, obj.Id, offset + 1, 50);
				Serializator.WriteInteger(array, obj.Price, offset + 103);
				Serializator.WriteLongObject(array, obj.SocialnetProdId, offset + 107);
			}
		}
		
		public static byte[] ToArray(GoldProductDTO obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		public static int GetArraySize() {
			return 116;
		}
	}
}
