/*
 * Maps HandModuleInstance to a fixed 377-byte record and back. The layout is a null marker, Id,
 * ModuleId, Weight, a nullable Tier, the nested AttackResistence, two short strings and
 * HealthPoints. Each field's offset is written twice, once in ToObject and once in ToArray, and
 * both must agree with GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class HandModuleInstanceTransformer
  {
	private static readonly ObjectPool<HandModuleInstance> ObjectsPool = new ObjectPool<HandModuleInstance>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static HandModuleInstance ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static HandModuleInstance ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      HandModuleInstance result = ObjectsPool.Get();
      result.Id = Deserializator.ReadString(array, offset + 1);
      result.ModuleId = Deserializator.ReadString(array, offset + 203);
      result.Weight = Deserializator.ReadInteger(array, offset + 305);
      short? Tier = Deserializator.ReadShortObject(array, offset + 309);
      if (Tier == null) result.Tier = null;
      else result.Tier = (TierEnum)Tier;
      result.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 312);
      // LeftFixPositions and RightFixPositions are written with a limit of 6, giving 14-byte slots
      // at 345 to 358 and 359 to 372.
      result.LeftFixPositions = Deserializator.ReadString(array, offset + 345);
      result.RightFixPositions = Deserializator.ReadString(array, offset + 359);
      // HealthPoints sits at 373 to 376, the record's last bytes.
      result.HealthPoints = Deserializator.ReadInteger(array, offset + 373);
      return result;
    }

	public static void ToArray(HandModuleInstance obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      // Id gets limit 100 and ModuleId gets 50, so their slots differ in size (202 versus 102
      // bytes).
      Serializator.WriteString(array, obj.Id, offset + 1, 100);
      Serializator.WriteString(array, obj.ModuleId, offset + 203, 50);
      Serializator.WriteInteger(array, obj.Weight, offset + 305);
      short? Tier = null;
      if (obj.Tier != null) Tier = (short)obj.Tier;
      Serializator.WriteShortObject(array, Tier, offset + 309);
      AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 312);
      // The offsets are not derived from the limit. Changing 6 here therefore also means moving
      // RightFixPositions, HealthPoints and GetArraySize.
      Serializator.WriteString(array, obj.LeftFixPositions, offset + 345, 6);
      Serializator.WriteString(array, obj.RightFixPositions, offset + 359, 6);
      Serializator.WriteInteger(array, obj.HealthPoints, offset + 373);
    }

    public static byte[] ToArray(HandModuleInstance obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 377;
    }
  }
}
