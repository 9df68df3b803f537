/*
 * Converts a Grade to and from a fixed 110-byte record. After a null flag, the id is stored as a
 * 3-byte nullable short. Research time follows as a 4-byte float at 4, then three 4-byte costs at
 * 8, 12 and 16. The ten NewValue fields are then delegated to NewValueTransformer at 9-byte steps
 * from 20. Reader and writer must list the nested fields in the same order, because position alone
 * identifies each one.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
	public class GradeTransformer {

		private static readonly ObjectPool<Grade> ObjectsPool = new ObjectPool<Grade>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static Grade ToObject(byte[] array) {
			return ToObject(array, 0);
		}
		
		public static Grade ToObject(byte[] array, int offset) {
			if (array[offset] == 1) {
				return null;
			}
			Grade obj = ObjectsPool.Get();
			// The id uses the same nullable-short encoding as GradeResearchInfoTransformer.
			// Casting back does not verify that the number is a defined GradeEnum member.
			short? temp_Id = Deserializator.ReadShortObject(array, offset + 1);
			if (!temp_Id.HasValue) {
				obj.Id = null;
			} else {
				obj.Id = (GradeEnum)temp_Id.Value;
			}
			// The float occupies 4 through 7, which places the three integer costs at 8, 12 and
			// 16.
			obj.ResearchTime = Deserializator.ReadFloat(array, offset + 4);
			obj.CostGas = Deserializator.ReadInteger(array, offset + 8);
			obj.CostOre = Deserializator.ReadInteger(array, offset + 12);
			obj.CostGold = Deserializator.ReadInteger(array, offset + 16);
			// The ten nested records sit at 20 + 9k for k from 0 to 9. The last one, at 101, ends
			// at 110, which is GetArraySize.
			obj.Dispersion = NewValueTransformer.ToObject(array, offset + 20);
			obj.Traverse = NewValueTransformer.ToObject(array, offset + 29);
			obj.MaxAttackDistance = NewValueTransformer.ToObject(array, offset + 38);
			obj.MinAttackDistance = NewValueTransformer.ToObject(array, offset + 47);
			obj.RateOfFire = NewValueTransformer.ToObject(array, offset + 56);
			obj.ViewRange = NewValueTransformer.ToObject(array, offset + 65);
			obj.ChasisRotateSpeed = NewValueTransformer.ToObject(array, offset + 74);
			obj.RoadSpeed = NewValueTransformer.ToObject(array, offset + 83);
			obj.LoadLimit = NewValueTransformer.ToObject(array, offset + 92);
			obj.BodyRotateSpeed = NewValueTransformer.ToObject(array, offset + 101);
			return obj;
		}
		
		public static void ToArray(Grade obj, byte[] array, int offset) {
			if (obj == null) {
				array[offset] = 1;
			} else {
				array[offset] = 0;
				short? temp_Id = null;
				if (obj.Id != null) {
					temp_Id = (short) obj.Id.Value;
				}
				Serializator.WriteShortObject(array, temp_Id, offset + 1);
				Serializator.WriteFloat(array, obj.ResearchTime, offset + 4);
				Serializator.WriteInteger(array, obj.CostGas, offset + 8);
				Serializator.WriteInteger(array, obj.CostOre, offset + 12);
				Serializator.WriteInteger(array, obj.CostGold, offset + 16);
				// This order must match the reader's order exactly. Swapping two lines would
				// silently exchange those stats on decode.
				NewValueTransformer.ToArray(obj.Dispersion, array, offset + 20);
				NewValueTransformer.ToArray(obj.Traverse, array, offset + 29);
				NewValueTransformer.ToArray(obj.MaxAttackDistance, array, offset + 38);
				NewValueTransformer.ToArray(obj.MinAttackDistance, array, offset + 47);
				NewValueTransformer.ToArray(obj.RateOfFire, array, offset + 56);
				NewValueTransformer.ToArray(obj.ViewRange, array, offset + 65);
				NewValueTransformer.ToArray(obj.ChasisRotateSpeed, array, offset + 74);
				NewValueTransformer.ToArray(obj.RoadSpeed, array, offset + 83);
				NewValueTransformer.ToArray(obj.LoadLimit, array, offset + 92);
				NewValueTransformer.ToArray(obj.BodyRotateSpeed, array, offset + 101);
			}
		}
		
		public static byte[] ToArray(Grade obj) {
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			return array;
		}
		
		public static int GetArraySize() {
			return 110;
		}
	}
}
