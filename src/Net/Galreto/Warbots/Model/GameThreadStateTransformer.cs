/*
 * Converts a GameThreadState to and from a fixed 589-byte record. The layout is a null flag, a
 * 102-byte name slot limited to 50 characters, a 4-byte session count and a terminated byte. Next
 * comes a null marker for Waits at byte 108, followed by up to 60 longs.
 * GameServerStateTransformer reads and writes these records back to back at 589-byte steps.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GameThreadStateTransformer {

		private static readonly ObjectPool<GameThreadState> ObjectsPool = new ObjectPool<GameThreadState>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GameThreadState ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GameThreadState ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GameThreadState obj = ObjectsPool.Get();
			obj.Name = Deserializator.ReadString(array, offset + 1);
			obj.SessionsCount = Deserializator.ReadInteger(array, offset + 103);
			obj.Terminated = Deserializator.ReadBoolean(array, offset + 107);
			if (array[offset + 108] == 1) {
				obj.Waits = null;
			} else {
				// The reader always allocates 60 entries, however many values were actually
				// written.
				obj.Waits = new long[60];
				int position = 0;
				for (int i = 0; i < 60; i++) {
					long item = Deserializator.ReadLong(array, offset + 108 + position);
					obj.Waits[i] = item;
					position += 8;
				}
			}
			return obj;
		}
		
		public static void ToArray(GameThreadState obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				Serializator.WriteString(array, obj.Name, offset + 1, 50);
				Serializator.WriteInteger(array, obj.SessionsCount, offset + 103);
				Serializator.WriteBoolean(array, obj.Terminated, offset + 107);
				if (obj.Waits == null) {
					array[offset + 108] = 1;
				} else {
					array[offset + 108] = 0;
					int position = 0;
					int sizeBorder = 0;
					// Writing stops after 60 values. A shorter array writes fewer longs and leaves
					// the remaining bytes unchanged, yet the reader still reads all 60.
					foreach (long item in obj.Waits) {
						Serializator.WriteLong(array, (long) item, offset + 108 + position);
						position += 8;
						sizeBorder++;
						if (sizeBorder == 60) {
							break;
						}
					}
				}
			}
		}
		
		public static byte[] ToArray(GameThreadState obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		/// <summary>
		/// This size is also the per-element stride used by GameServerStateTransformer.
		/// </summary>
		public static int GetArraySize() {
			return 589;
		}
	}
}
