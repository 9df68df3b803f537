/*
 * Holds one gun module instance as public mutable fields. GunModuleInstanceTransformer gives each
 * field a fixed byte slot, and the Nullable ones get wider slots that also record whether a value
 * is present.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class GunModuleInstance
  {
    public string Id;
    public string ModuleId;
    public int Weight;
    public int MinAttackDistance;
    public int MaxAttackDistance;
    public int MaxDamage;
    public Nullable<TierEnum> Tier;
    public Nullable<GunType> Type;
    public AttackResistence AttackResistence;
    public Nullable<int> Dispersion;
    public Nullable<WeaponDamageKind> DamageKind;
    public Nullable<float> RateOfFire;
    public Nullable<float> Traverse;
    public int RepairSpeed;
    public int HealthPoints;
  }
}
