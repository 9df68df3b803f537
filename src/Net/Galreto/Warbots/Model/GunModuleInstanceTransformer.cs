/*
 * Serializes GunModuleInstance into a fixed 386-byte record and back, using a null marker followed
 * by the fields in this class's own order. The read and write methods hard-code matching offsets,
 * so moving, resizing or adding a field means changing ToObject, ToArray and GetArraySize
 * together. Only AttackResistence is delegated to another transformer; the other fields use the
 * Serializator and Deserializator primitives directly.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class GunModuleInstanceTransformer
  {
	private static readonly ObjectPool<GunModuleInstance> ObjectsPool = new ObjectPool<GunModuleInstance>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static GunModuleInstance ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static GunModuleInstance ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      GunModuleInstance result = ObjectsPool.Get();
      // Id was written with a limit of 100, so its slot spans offset+1 to offset+202 and ModuleId
      // starts at 203.
      result.Id = Deserializator.ReadString(array, offset + 1);
      result.ModuleId = Deserializator.ReadString(array, offset + 203);
      result.Weight = Deserializator.ReadInteger(array, offset + 305);
      result.MinAttackDistance = Deserializator.ReadInteger(array, offset + 309);
      result.MaxAttackDistance = Deserializator.ReadInteger(array, offset + 313);
      result.MaxDamage = Deserializator.ReadInteger(array, offset + 317);
      short? Tier = Deserializator.ReadShortObject(array, offset + 321);
      if (Tier == null) result.Tier = null;
      else result.Tier = (TierEnum)Tier;
      short? Type = Deserializator.ReadShortObject(array, offset + 324);
      if (Type == null) result.Type = null;
      else result.Type = (GunType)Type;
      // AttackResistence takes 33 bytes here (327 to 359), the same span it has in the DTO
      // records.
      result.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 327);
      // Nullable ints and nullable floats take 5 bytes each, while plain ints take 4. For example,
      // Dispersion at 360 ends at 364, so DamageKind begins at 365.
      result.Dispersion = Deserializator.ReadIntegerObject(array, offset + 360);
      short? DamageKind = Deserializator.ReadShortObject(array, offset + 365);
      if (DamageKind == null) result.DamageKind = null;
      else result.DamageKind = (WeaponDamageKind)DamageKind;
      result.RateOfFire = Deserializator.ReadFloatObject(array, offset + 368);
      result.Traverse = Deserializator.ReadFloatObject(array, offset + 373);
      result.RepairSpeed = Deserializator.ReadInteger(array, offset + 378);
      result.HealthPoints = Deserializator.ReadInteger(array, offset + 382);
      return result;
    }

	public static void ToArray(GunModuleInstance obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      // Id's limit here is 100, not the 50 used for ModuleId. The later offsets are hard-coded, so
      // changing this limit does not shift them.
      Serializator.WriteString(array, obj.Id, offset + 1, 100);
      Serializator.WriteString(array, obj.ModuleId, offset + 203, 50);
      Serializator.WriteInteger(array, obj.Weight, offset + 305);
      Serializator.WriteInteger(array, obj.MinAttackDistance, offset + 309);
      Serializator.WriteInteger(array, obj.MaxAttackDistance, offset + 313);
      Serializator.WriteInteger(array, obj.MaxDamage, offset + 317);
      short? Tier = null;
      if (obj.Tier != null) Tier = (short)obj.Tier;
      Serializator.WriteShortObject(array, Tier, offset + 321);
      short? Type = null;
      if (obj.Type != null) Type = (short)obj.Type;
      Serializator.WriteShortObject(array, Type, offset + 324);
      AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 327);
      Serializator.WriteIntegerObject(array, obj.Dispersion, offset + 360);
      short? DamageKind = null;
      if (obj.DamageKind != null) DamageKind = (short)obj.DamageKind;
      Serializator.WriteShortObject(array, DamageKind, offset + 365);
      Serializator.WriteFloatObject(array, obj.RateOfFire, offset + 368);
      Serializator.WriteFloatObject(array, obj.Traverse, offset + 373);
      Serializator.WriteInteger(array, obj.RepairSpeed, offset + 378);
      // HealthPoints is the last field, at 382 to 385, which is why GetArraySize returns 386.
      Serializator.WriteInteger(array, obj.HealthPoints, offset + 382);
    }

    public static byte[] ToArray(GunModuleInstance obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 386;
    }
  }
}
