/*
 * Converts MutableLong to and from a nine-byte record with a null flag at 0 followed by Value as
 * eight bytes from 1. It follows the integer transformer's pattern, differing only in field width
 * and total size.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class MutableLongTransformer
	{
		private static readonly ObjectPool<MutableLong> ObjectsPool = new ObjectPool<MutableLong>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static MutableLong ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MutableLong ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			MutableLong obj = ObjectsPool.Get();
			obj.Value = Deserializator.ReadLong(array, offset + 1);
			return obj;
		}

		public static void ToArray(MutableLong obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteLong(array, obj.Value, offset + 1);
			}
		}

		public static byte[] ToArray(MutableLong obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		/// <summary>
		/// One flag byte plus eight bytes for the long.
		/// </summary>
		public static int GetArraySize()
		{
			return 9;
		}
	}

}
