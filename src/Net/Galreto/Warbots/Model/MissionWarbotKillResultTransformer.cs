/*
 * Converts MissionWarbotKillResult to and from a 111-byte record with a null flag at 0,
 * OwnerAccountId as eight bytes from 1, then WarbotName in a 102-byte slot from 9 written with
 * limit 50. The fixed-width long comes first, so the string slot ends exactly at 110.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class MissionWarbotKillResultTransformer
	{
		private static readonly ObjectPool<MissionWarbotKillResult> ObjectsPool = new ObjectPool<MissionWarbotKillResult>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static MissionWarbotKillResult ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		/// <summary>
		/// A flag byte of 1 returns null before anything is taken from the pool, and any other
		/// value reads both fields.
		/// </summary>
		public static MissionWarbotKillResult ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			MissionWarbotKillResult obj = ObjectsPool.Get();
			obj.OwnerAccountId = Deserializator.ReadLong(array, offset + 1);
			obj.WarbotName = Deserializator.ReadString(array, offset + 9);
			return obj;
		}

		public static void ToArray(MissionWarbotKillResult obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteLong(array, obj.OwnerAccountId, offset + 1);
				Serializator.WriteString(array, obj.WarbotName, offset + 9, 50);
			}
		}

		public static byte[] ToArray(MissionWarbotKillResult obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		public static int GetArraySize()
		{
			return 111;
		}
	}

}
