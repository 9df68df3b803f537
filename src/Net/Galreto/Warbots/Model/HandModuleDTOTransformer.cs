/*
 * Reads and writes HandModuleDTO as a fixed 164-byte record. The layout is a null marker, then Id,
 * the nested AttackResistence and ProduceCost records, two ints and a nullable Tier. Offsets are
 * hard-coded identically in ToObject and ToArray, so the two methods must change together.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class HandModuleDTOTransformer
  {
	private static readonly ObjectPool<HandModuleDTO> ObjectsPool = new ObjectPool<HandModuleDTO>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static HandModuleDTO ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static HandModuleDTO ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      HandModuleDTO result = ObjectsPool.Get();
      result.Id = Deserializator.ReadString(array, offset + 1);
      // AttackResistence starts right after Id's 102-byte slot and spans 33 bytes, so ProduceCost
      // begins at 136.
      result.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 103);
      result.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 136);
      // ProduceCost covers 136 to 152 (17 bytes), which puts the first int at 153.
      result.InitHitPoints = Deserializator.ReadInteger(array, offset + 153);
      result.Weight = Deserializator.ReadInteger(array, offset + 157);
      short? Tier = Deserializator.ReadShortObject(array, offset + 161);
      if (Tier == null) result.Tier = null;
      else result.Tier = (TierEnum)Tier;
      return result;
    }

	public static void ToArray(HandModuleDTO obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      Serializator.WriteString(array, obj.Id, offset + 1, 50);
      AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 103);
      ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 136);
      Serializator.WriteInteger(array, obj.InitHitPoints, offset + 153);
      Serializator.WriteInteger(array, obj.Weight, offset + 157);
      short? Tier = null;
      if (obj.Tier != null) Tier = (short)obj.Tier;
      // Tier's 3-byte slot (161 to 163) ends the record, matching GetArraySize() of 164.
      Serializator.WriteShortObject(array, Tier, offset + 161);
    }

    public static byte[] ToArray(HandModuleDTO obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 164;
    }
  }
}
