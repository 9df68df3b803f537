/*
 * Converts a GlobalBotInfo to and from a fixed 112-byte record. The layout is a null flag, a
 * nullable long occupying bytes 1 to 9, and a 102-byte name slot limited to 50 characters from
 * byte 10. Reading and writing use identical offsets.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GlobalBotInfoTransformer {

		private static readonly ObjectPool<GlobalBotInfo> ObjectsPool = new ObjectPool<GlobalBotInfo>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GlobalBotInfo ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GlobalBotInfo ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GlobalBotInfo obj = ObjectsPool.Get();
			// The nullable long takes 9 bytes (1 through 9), so the name starts at 10 and ends at
			// 112.
			obj.OwnerAccountId = Deserializator.ReadLongObject(array, offset + 1);
			obj.BotName = Deserializator.ReadString(array, offset + 10);
			return obj;
		}
		
		public static void ToArray(GlobalBotInfo obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				Serializator.WriteLongObject(array, obj.OwnerAccountId, offset + 1);
				Serializator.WriteString(array, obj.BotName, offset + 10, 50);
			}
		}
		
		public static byte[] ToArray(GlobalBotInfo obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		public static int GetArraySize() {
			return 112;
		}
	}
}
