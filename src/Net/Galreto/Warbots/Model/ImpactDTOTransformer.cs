/*
 * Serializes ImpactDTO as a 107-byte record: a null marker, a 102-byte Id slot and a 4-byte
 * AvailableCount. ToObject and ToArray share these offsets.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class ImpactDTOTransformer
  {
	private static readonly ObjectPool<ImpactDTO> ObjectsPool = new ObjectPool<ImpactDTO>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static ImpactDTO ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static ImpactDTO ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      ImpactDTO result = ObjectsPool.Get();
      result.Id = Deserializator.ReadString(array, offset + 1);
      // AvailableCount starts at 103, immediately after Id's slot, and ends at 106.
      result.AvailableCount = Deserializator.ReadInteger(array, offset + 103);
      return result;
    }

	public static void ToArray(ImpactDTO obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      // The marker is cleared to 0 first, so a buffer that previously held a null record at this
      // offset is read back as present.
      array[offset] = 0;
      Serializator.WriteString(array, obj.Id, offset + 1, 50);
      Serializator.WriteInteger(array, obj.AvailableCount, offset + 103);
    }

    public static byte[] ToArray(ImpactDTO obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 107;
    }
  }
}
