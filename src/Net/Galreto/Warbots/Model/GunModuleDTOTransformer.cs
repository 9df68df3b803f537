/*
 * Converts GunModuleDTO to and from a fixed 200-byte record: the byte at offset is a null marker,
 * and every field sits at a constant position after it. ToArray(obj, array, offset) and
 * ToObject(array, offset) hard-code the same offsets, so any change to a field must be made in
 * both, with GetArraySize moved to the new end. The nested AttackResistence and ProduceCost
 * records are handled by their own transformers at fixed positions. Because every position is
 * relative to offset, the record can be embedded inside a larger buffer.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class GunModuleDTOTransformer
  {
	private static readonly ObjectPool<GunModuleDTO> ObjectsPool = new ObjectPool<GunModuleDTO>(2);
	/// <summary>
	/// ArraysPool is built from GetArraySize(). The initializer can call it here because it returns
	/// a constant and reads no static state.
	/// </summary>
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static GunModuleDTO ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static GunModuleDTO ToObject(byte[] array, int offset)
    {
        // Only a marker of exactly 1 means null; any other byte value goes on to read the fields.
        if (array[offset] == 1)
      {
        return null;
      }
      GunModuleDTO result = ObjectsPool.Get();
      // Id's slot runs from offset+1 to offset+102, matching the 50-limit WriteString in ToArray,
      // so the next field starts at 103.
      result.Id = Deserializator.ReadString(array, offset + 1);
      result.InitHitPoints = Deserializator.ReadInteger(array, offset + 103);
      result.Weight = Deserializator.ReadInteger(array, offset + 107);
      result.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 111);
      result.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 144);
      result.Traverse = Deserializator.ReadFloatObject(array, offset + 161);
      result.RateOfFire = Deserializator.ReadFloatObject(array, offset + 166);
      // Nullable enums are stored as short? in a 3-byte slot (171 to 173 here). The cast back to
      // WeaponDamageKind does not check that the number is a defined member.
      short? DamageKind = Deserializator.ReadShortObject(array, offset + 171);
      if (DamageKind == null) result.DamageKind = null;
      else result.DamageKind = (WeaponDamageKind)DamageKind;
      result.MaxDamage = Deserializator.ReadIntegerObject(array, offset + 174);
      result.Dispersion = Deserializator.ReadIntegerObject(array, offset + 179);
      result.MaxAttackDistance = Deserializator.ReadIntegerObject(array, offset + 184);
      result.MinAttackDistance = Deserializator.ReadIntegerObject(array, offset + 189);
      short? Type = Deserializator.ReadShortObject(array, offset + 194);
      if (Type == null) result.Type = null;
      else result.Type = (GunType)Type;
      short? Tier = Deserializator.ReadShortObject(array, offset + 197);
      if (Tier == null) result.Tier = null;
      else result.Tier = (TierEnum)Tier;
      return result;
    }

	public static void ToArray(GunModuleDTO obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      Serializator.WriteString(array, obj.Id, offset + 1, 50);
      Serializator.WriteInteger(array, obj.InitHitPoints, offset + 103);
      Serializator.WriteInteger(array, obj.Weight, offset + 107);
      AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 111);
      ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 144);
      Serializator.WriteFloatObject(array, obj.Traverse, offset + 161);
      Serializator.WriteFloatObject(array, obj.RateOfFire, offset + 166);
      short? DamageKind = null;
      if (obj.DamageKind != null) DamageKind = (short)obj.DamageKind;
      Serializator.WriteShortObject(array, DamageKind, offset + 171);
      Serializator.WriteIntegerObject(array, obj.MaxDamage, offset + 174);
      Serializator.WriteIntegerObject(array, obj.Dispersion, offset + 179);
      Serializator.WriteIntegerObject(array, obj.MaxAttackDistance, offset + 184);
      Serializator.WriteIntegerObject(array, obj.MinAttackDistance, offset + 189);
      short? Type = null;
      if (obj.Type != null) Type = (short)obj.Type;
      Serializator.WriteShortObject(array, Type, offset + 194);
      short? Tier = null;
      if (obj.Tier != null) Tier = (short)obj.Tier;
      Serializator.WriteShortObject(array, Tier, offset + 197);
    }

    public static byte[] ToArray(GunModuleDTO obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 200;
    }
  }
}
