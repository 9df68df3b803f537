/*
 * Converts MissionUsedImpactResult to and from a 115-byte record with a null flag at 0, ImpactId
 * in a 102-byte slot from 1, LeftCount as eight bytes from 103 and UsedCount as four bytes from
 * 111. ToObject and ToArray share these offsets, and GetArraySize must equal the end of the last
 * field.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class MissionUsedImpactResultTransformer
	{
		private static readonly ObjectPool<MissionUsedImpactResult> ObjectsPool = new ObjectPool<MissionUsedImpactResult>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static MissionUsedImpactResult ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionUsedImpactResult ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			MissionUsedImpactResult obj = ObjectsPool.Get();
			obj.ImpactId = Deserializator.ReadString(array, offset + 1);
			obj.LeftCount = Deserializator.ReadLong(array, offset + 103);
			obj.UsedCount = Deserializator.ReadInteger(array, offset + 111);
			return obj;
		}

		/// <summary>
		/// A null obj writes only flag byte 1 at offset and leaves the other 114 bytes untouched.
		/// </summary>
		public static void ToArray(MissionUsedImpactResult obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteString(array, obj.ImpactId, offset + 1, 50);
				Serializator.WriteLong(array, obj.LeftCount, offset + 103);
				Serializator.WriteInteger(array, obj.UsedCount, offset + 111);
			}
		}

		public static byte[] ToArray(MissionUsedImpactResult obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		public static int GetArraySize()
		{
			return 115;
		}
	}

}
