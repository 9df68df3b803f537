/*
 * Converts a GameServerState to and from a fixed 23431-byte record. The layout is a null flag, two
 * 102-byte string slots, a date, and an embedded GameServerInfo record at byte 214. After that
 * comes the thread section: its own null flag, a 2-byte count, and room for 32 GameThreadState
 * records of 589 bytes each.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GameServerStateTransformer {

		private static readonly ObjectPool<GameServerState> ObjectsPool = new ObjectPool<GameServerState>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GameServerState ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GameServerState ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GameServerState obj = ObjectsPool.Get();
			obj.GameServerName = Deserializator.ReadString(array, offset + 1);
			obj.Host = Deserializator.ReadString(array, offset + 103);
			// The date spans 205 to 213, so the embedded info record starts at 214.
			obj.SnapshotTimestamp = Deserializator.ReadDate(array, offset + 205);
			obj.ServerInfo = GameServerInfoTransformer.ToObject(array, offset + 214);
			// 4580 = 214 + 4366, where 4366 is the size of the GameServerInfo record.
			if (array[offset + 4580] == 1) {
				obj.GameThreadStates = null;
			} else {
				// A new set is built here and is not taken from a pool. Each element is decoded by
				// GameThreadStateTransformer from its 589-byte slot.
				obj.GameThreadStates = new HashSet<GameThreadState>();
				int size = Deserializator.ReadShort(array, offset + 4581);
				// Position 3 skips the section flag and the 2-byte count. For example, the second
				// element starts at offset + 4580 + 3 + 589 = offset + 5172.
				int position = 3;
				for (int i = 0; i < size; i++) {
					GameThreadState item = GameThreadStateTransformer.ToObject(array, offset + 4580 + position);
					obj.GameThreadStates.Add(item);
					position += 589;
				}
			}
			return obj;
		}
		
		public static void ToArray(GameServerState obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				Serializator.WriteString(array, obj.GameServerName, offset + 1, 50);
				Serializator.WriteString(array, obj.Host, offset + 103, 50);
				Serializator.WriteDate(array, obj.SnapshotTimestamp, offset + 205);
				GameServerInfoTransformer.ToArray(obj.ServerInfo, array, offset + 214);
				if (obj.GameThreadStates == null) {
					array[offset + 4580] = 1;
				} else {
					array[offset + 4580] = 0;
					// The stored count is capped at 32 to match the loop's limit. With more items,
					// only the first 32 in the set's enumeration order are written.
					Serializator.WriteShort(array, (short) System.Math.Min(obj.GameThreadStates.Count, 32), offset + 4581);
					int position = 3;
					int sizeBorder = 0;
					foreach (GameThreadState item in obj.GameThreadStates) {
						GameThreadStateTransformer.ToArray(item, array, offset + 4580 + position);
						position += 589;
						sizeBorder++;
						if (sizeBorder == 32) {
							break;
						}
					}
				}
			}
		}
		
		public static byte[] ToArray(GameServerState obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		/// <summary>
		/// 23431 = 4583 + 32 × 589, enough space for the maximum of 32 thread records.
		/// </summary>
		public static int GetArraySize() {
			return 23431;
		}
	}
}
