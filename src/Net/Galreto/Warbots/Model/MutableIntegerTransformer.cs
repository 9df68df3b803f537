/*
 * Converts MutableInteger to and from a five-byte record with a null flag at 0 followed by Value
 * as four bytes from 1. A flag byte of 1 makes ToObject return null, and a null argument to
 * ToArray writes only that byte.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class MutableIntegerTransformer
	{
		private static readonly ObjectPool<MutableInteger> ObjectsPool = new ObjectPool<MutableInteger>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static MutableInteger ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MutableInteger ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			MutableInteger obj = ObjectsPool.Get();
			obj.Value = Deserializator.ReadInteger(array, offset + 1);
			return obj;
		}

		public static void ToArray(MutableInteger obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteInteger(array, obj.Value, offset + 1);
			}
		}

		/// <summary>
		/// The returned buffer comes from ArraysPool, which was built with the five-byte record
		/// length.
		/// </summary>
		public static byte[] ToArray(MutableInteger obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		public static int GetArraySize()
		{
			return 5;
		}
	}

}
