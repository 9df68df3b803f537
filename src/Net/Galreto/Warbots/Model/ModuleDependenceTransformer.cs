/*
 * Converts ModuleDependence to and from a 106-byte record with a null flag at 0, ModuleId in a
 * 102-byte slot from 1 and Grade as a three-byte nullable short from 103. ModuleInfoDTOTransformer
 * uses GetArraySize as the step between dependencies. It fixes the next block at 3068, which
 * equals 2750 plus three 106-byte slots.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class ModuleDependenceTransformer
	{
		private static readonly ObjectPool<ModuleDependence> ObjectsPool = new ObjectPool<ModuleDependence>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static ModuleDependence ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static ModuleDependence ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			ModuleDependence obj = ObjectsPool.Get();
			obj.ModuleId = Deserializator.ReadString(array, offset + 1);
			short? gradeDeserializedValue = Deserializator.ReadShortObject(array, offset + 103);
			if (gradeDeserializedValue == null)
			{
				obj.Grade = null;
			}
			else
			{
				// Any short becomes a GradeEnum by a plain cast, including values with no named
				// member.
				obj.Grade = (GradeEnum) gradeDeserializedValue.Value;
			}
			return obj;
		}

		public static void ToArray(ModuleDependence obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteString(array, obj.ModuleId, offset + 1, 50);
				short? gradeSerializableValue = null;
				if (obj.Grade != null)
				{
					GradeEnum gradeNotNullableValue = (GradeEnum) obj.Grade;
					gradeSerializableValue = (short) gradeNotNullableValue;
				}
				Serializator.WriteShortObject(array, gradeSerializableValue, offset + 103);
			}
		}

		public static byte[] ToArray(ModuleDependence obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		public static int GetArraySize()
		{
			return 106;
		}
	}

}
