/*
 * Writes and reads InternalModuleInstanceInfoDTO as a 312-byte record. It holds a null marker,
 * three 102-byte string slots for ModuleId, InstanceId and Clazz, a 4-byte Power and a 1-byte
 * Active flag. ToObject and ToArray use matching hard-coded offsets.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class InternalModuleInstanceInfoDTOTransformer
  {
	private static readonly ObjectPool<InternalModuleInstanceInfoDTO> ObjectsPool = new ObjectPool<InternalModuleInstanceInfoDTO>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static InternalModuleInstanceInfoDTO ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static InternalModuleInstanceInfoDTO ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      InternalModuleInstanceInfoDTO result = ObjectsPool.Get();
      result.ModuleId = Deserializator.ReadString(array, offset + 1);
      result.InstanceId = Deserializator.ReadString(array, offset + 103);
      // Power follows InstanceId's slot (103 to 204) at 205.
      result.Power = Deserializator.ReadInteger(array, offset + 205);
      // Active takes a single byte at 209, so Clazz starts at 210.
      result.Active = Deserializator.ReadBoolean(array, offset + 209);
      // Clazz's slot runs from 210 to 311, which is why GetArraySize returns 312.
      result.Clazz = Deserializator.ReadString(array, offset + 210);
      return result;
    }

	public static void ToArray(InternalModuleInstanceInfoDTO obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      Serializator.WriteString(array, obj.ModuleId, offset + 1, 50);
      // All three strings use limit 50, giving each one a 102-byte slot.
      Serializator.WriteString(array, obj.InstanceId, offset + 103, 50);
      Serializator.WriteInteger(array, obj.Power, offset + 205);
      Serializator.WriteBoolean(array, obj.Active, offset + 209);
      Serializator.WriteString(array, obj.Clazz, offset + 210, 50);
    }

    public static byte[] ToArray(InternalModuleInstanceInfoDTO obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 312;
    }
  }
}
