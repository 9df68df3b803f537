/*
 * Converts a GameServerConfiguration to and from a fixed 108-byte record. Byte 0 is a null flag
 * where 1 means null, and any other value is read as present. The name slot starts at byte 1, and
 * GameThreadsCount fills the last 5 bytes from byte 103. Reading and writing share the same
 * hard-coded offsets, so change them together.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GameServerConfigurationTransformer {

		private static readonly ObjectPool<GameServerConfiguration> ObjectsPool = new ObjectPool<GameServerConfiguration>(2);
		/// <summary>
		/// The buffer length comes from GetArraySize, so a layout change must also update that
		/// constant.
		/// </summary>
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GameServerConfiguration ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GameServerConfiguration ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GameServerConfiguration obj = ObjectsPool.Get();
			obj.Name = Deserializator.ReadString(array, offset + 1);
			obj.GameThreadsCount = Deserializator.ReadIntegerObject(array, offset + 103);
			return obj;
		}
		
		public static void ToArray(GameServerConfiguration obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				Serializator.WriteString(array, obj.Name, offset + 1, 50);
				Serializator.WriteIntegerObject(array, obj.GameThreadsCount, offset + 103);
			}
		}
		
		public static byte[] ToArray(GameServerConfiguration obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		public static int GetArraySize() {
			return 108;
		}
	}
}
