/*
 * Converts a GradeResearchInfo to and from a fixed 25-byte record. Both enums are stored through
 * nullable shorts of 3 bytes each, at 1 and 4. Two 9-byte nullable longs follow at 7 and 16. A
 * null enum stays null on both sides rather than becoming 0.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GradeResearchInfoTransformer {

		private static readonly ObjectPool<GradeResearchInfo> ObjectsPool = new ObjectPool<GradeResearchInfo>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static GradeResearchInfo ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static GradeResearchInfo ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			GradeResearchInfo obj = ObjectsPool.Get();
			short? temp_GradeId = Deserializator.ReadShortObject(array, offset + 1);
			if (!temp_GradeId.HasValue) {
				obj.GradeId = null;
			} else {
				// The cast does not check that the number is a defined GradeEnum member. An
				// unknown number becomes an unnamed enum value instead of failing.
				obj.GradeId = (GradeEnum)temp_GradeId.Value;
			}
			short? temp_State = Deserializator.ReadShortObject(array, offset + 4);
			if (!temp_State.HasValue) {
				obj.State = null;
			} else {
				// The same cast applies to GradeState, with no range check.
				obj.State = (GradeState)temp_State.Value;
			}
			obj.ResearchStartTimestamp = Deserializator.ReadLongObject(array, offset + 7);
			obj.ResearchProcessedTime = Deserializator.ReadLongObject(array, offset + 16);
			return obj;
		}
		
		public static void ToArray(GradeResearchInfo obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				// Leaving this null lets WriteShortObject record absence, so the reader can
				// restore null rather than value 0.
				short? temp_GradeId = null;
				if (obj.GradeId != null) {
					temp_GradeId = (short) obj.GradeId.Value;
				}
				Serializator.WriteShortObject(array, temp_GradeId, offset + 1);
				short? temp_State = null;
				if (obj.State != null) {
					temp_State = (short) obj.State.Value;
				}
				Serializator.WriteShortObject(array, temp_State, offset + 4);
				Serializator.WriteLongObject(array, obj.ResearchStartTimestamp, offset + 7);
				// 16 + 9 = 25, the full record size.
				Serializator.WriteLongObject(array, obj.ResearchProcessedTime, offset + 16);
			}
		}
		
		public static byte[] ToArray(GradeResearchInfo obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		public static int GetArraySize() {
			return 25;
		}
	}
}
