/*
 * Converts ImpactInfoDTO to and from a 107-byte record with the same layout as ImpactDTO's. The
 * null marker comes first, ImpactId fills bytes 1 to 102 and Amount starts at 103.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class ImpactInfoDTOTransformer
  {
	private static readonly ObjectPool<ImpactInfoDTO> ObjectsPool = new ObjectPool<ImpactInfoDTO>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static ImpactInfoDTO ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static ImpactInfoDTO ToObject(byte[] array, int offset)
    {
        // A marker of 1 returns null without taking anything from ObjectsPool; any other value
        // reads both fields.
        if (array[offset] == 1)
      {
        return null;
      }
      ImpactInfoDTO result = ObjectsPool.Get();
      result.ImpactId = Deserializator.ReadString(array, offset + 1);
      result.Amount = Deserializator.ReadInteger(array, offset + 103);
      return result;
    }

	public static void ToArray(ImpactInfoDTO obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      Serializator.WriteString(array, obj.ImpactId, offset + 1, 50);
      // Amount's 4 bytes (103 to 106) end the record, so GetArraySize returns 107.
      Serializator.WriteInteger(array, obj.Amount, offset + 103);
    }

    public static byte[] ToArray(ImpactInfoDTO obj)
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
