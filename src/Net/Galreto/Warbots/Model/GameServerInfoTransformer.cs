/*
 * Converts a GameServerInfo to and from a fixed 4366-byte record. Byte 0 is a null flag. The
 * server name takes a 102-byte slot limited to 50 characters, followed by a 4-byte core count.
 * Then come 21 strings, each in a 202-byte slot limited to 100 characters, then one boolean byte
 * and two 8-byte longs. Each slot is twice its character limit plus two bytes wide.
 * GameServerStateTransformer embeds this whole record inside its own layout.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GameServerInfoTransformer {

		private static readonly ObjectPool<GameServerInfo> ObjectsPool = new ObjectPool<GameServerInfo>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GameServerInfo ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		/// <summary>
		/// The offset lets GameServerStateTransformer decode this record at byte 214 of its own
		/// buffer. A null flag returns null before any object is taken from the pool.
		/// </summary>
		public static GameServerInfo ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GameServerInfo obj = ObjectsPool.Get();
			obj.GameServerName = Deserializator.ReadString(array, offset + 1);
			// The core count is a plain 4-byte integer at 103, so the next string slot starts at
			// 107.
			obj.CpuCoresCount = Deserializator.ReadInteger(array, offset + 103);
			// Each later string slot is 202 bytes: 107 + 202 = 309, 309 + 202 = 511, and so on.
			// The last slot, at 4147, ends at 4349.
			obj.JreName = Deserializator.ReadString(array, offset + 107);
			obj.JvmVersion = Deserializator.ReadString(array, offset + 309);
			obj.JvmVendor = Deserializator.ReadString(array, offset + 511);
			obj.JvmName = Deserializator.ReadString(array, offset + 713);
			obj.OsPatchLevel = Deserializator.ReadString(array, offset + 915);
			obj.Country = Deserializator.ReadString(array, offset + 1117);
			obj.JreVersion = Deserializator.ReadString(array, offset + 1319);
			obj.GraphicEnv = Deserializator.ReadString(array, offset + 1521);
			obj.OsArch = Deserializator.ReadString(array, offset + 1723);
			obj.OsName = Deserializator.ReadString(array, offset + 1925);
			obj.SunJnuEncoding = Deserializator.ReadString(array, offset + 2127);
			obj.PreferIPv4Stack = Deserializator.ReadString(array, offset + 2329);
			obj.OsVersion = Deserializator.ReadString(array, offset + 2531);
			obj.TimeZone = Deserializator.ReadString(array, offset + 2733);
			obj.FileEncoding = Deserializator.ReadString(array, offset + 2935);
			obj.UserName = Deserializator.ReadString(array, offset + 3137);
			obj.UserLanguage = Deserializator.ReadString(array, offset + 3339);
			obj.JavaVersion = Deserializator.ReadString(array, offset + 3541);
			obj.JavaVendor = Deserializator.ReadString(array, offset + 3743);
			obj.FileSeparator = Deserializator.ReadString(array, offset + 3945);
			obj.SunDesktop = Deserializator.ReadString(array, offset + 4147);
			// The flag takes the single byte at 4349. The two longs follow at 4350 and 4358 and
			// end at 4366, which is GetArraySize.
			obj.FirstLoadConf = Deserializator.ReadBoolean(array, offset + 4349);
			obj.TotalReaded = Deserializator.ReadLong(array, offset + 4350);
			obj.TotalWrited = Deserializator.ReadLong(array, offset + 4358);
			return obj;
		}
		
		/// <summary>
		/// For a null object only the flag byte is written. The rest of the slot keeps whatever the
		/// buffer already held.
		/// </summary>
		public static void ToArray(GameServerInfo obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				// These character limits of 50 and 100 must stay consistent with the slot spacing
				// the reader uses. A longer limit would spill into the next field.
				Serializator.WriteString(array, obj.GameServerName, offset + 1, 50);
				Serializator.WriteInteger(array, obj.CpuCoresCount, offset + 103);
				Serializator.WriteString(array, obj.JreName, offset + 107, 100);
				Serializator.WriteString(array, obj.JvmVersion, offset + 309, 100);
				Serializator.WriteString(array, obj.JvmVendor, offset + 511, 100);
				Serializator.WriteString(array, obj.JvmName, offset + 713, 100);
				Serializator.WriteString(array, obj.OsPatchLevel, offset + 915, 100);
				Serializator.WriteString(array, obj.Country, offset + 1117, 100);
				Serializator.WriteString(array, obj.JreVersion, offset + 1319, 100);
				Serializator.WriteString(array, obj.GraphicEnv, offset + 1521, 100);
				Serializator.WriteString(array, obj.OsArch, offset + 1723, 100);
				Serializator.WriteString(array, obj.OsName, offset + 1925, 100);
				Serializator.WriteString(array, obj.SunJnuEncoding, offset + 2127, 100);
				Serializator.WriteString(array, obj.PreferIPv4Stack, offset + 2329, 100);
				Serializator.WriteString(array, obj.OsVersion, offset + 2531, 100);
				Serializator.WriteString(array, obj.TimeZone, offset + 2733, 100);
				Serializator.WriteString(array, obj.FileEncoding, offset + 2935, 100);
				Serializator.WriteString(array, obj.UserName, offset + 3137, 100);
				Serializator.WriteString(array, obj.UserLanguage, offset + 3339, 100);
				Serializator.WriteString(array, obj.JavaVersion, offset + 3541, 100);
				Serializator.WriteString(array, obj.JavaVendor, offset + 3743, 100);
				Serializator.WriteString(array, obj.FileSeparator, offset + 3945, 100);
				Serializator.WriteString(array, obj.SunDesktop, offset + 4147, 100);
				Serializator.WriteBoolean(array, obj.FirstLoadConf, offset + 4349);
				Serializator.WriteLong(array, obj.TotalReaded, offset + 4350);
				Serializator.WriteLong(array, obj.TotalWrited, offset + 4358);
			}
		}
		
		public static byte[] ToArray(GameServerInfo obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		/// <summary>
		/// GameServerStateTransformer relies on this size: 214 + 4366 = 4580 is where its
		/// thread-state section begins.
		/// </summary>
		public static int GetArraySize() {
			return 4366;
		}
	}
}
