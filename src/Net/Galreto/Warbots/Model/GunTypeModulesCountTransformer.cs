/*
 * Packs GunTypeModulesCount into an 8-byte record: a null marker, a 3-byte nullable short for Type
 * and a 4-byte Count. ToObject and ToArray share these offsets, and GetArraySize must stay equal
 * to the last field's end.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class GunTypeModulesCountTransformer
  {
	private static readonly ObjectPool<GunTypeModulesCount> ObjectsPool = new ObjectPool<GunTypeModulesCount>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static GunTypeModulesCount ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static GunTypeModulesCount ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      GunTypeModulesCount result = ObjectsPool.Get();
      short? Type = Deserializator.ReadShortObject(array, offset + 1);
      if (Type == null) result.Type = null;
      else result.Type = (GunType)Type;
      // Count follows the 3-byte Type slot (1 to 3), so it occupies offset+4 to offset+7.
      result.Count = Deserializator.ReadInteger(array, offset + 4);
      return result;
    }

	public static void ToArray(GunTypeModulesCount obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      short? Type = null;
      // Type is converted to short? so that a null Type reaches WriteShortObject as null instead
      // of going through the enum cast.
      if (obj.Type != null) Type = (short)obj.Type;
      Serializator.WriteShortObject(array, Type, offset + 1);
      Serializator.WriteInteger(array, obj.Count, offset + 4);
    }

    public static byte[] ToArray(GunTypeModulesCount obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 8;
    }
  }
}
