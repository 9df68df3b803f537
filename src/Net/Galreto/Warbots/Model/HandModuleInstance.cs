/*
 * Holds a hand module instance's ids, weight, optional tier, resistances, fix-position strings and
 * current health points as public fields.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class HandModuleInstance
  {
    public string Id;
    public string ModuleId;
    public int Weight;
    public Nullable<TierEnum> Tier;
    public AttackResistence AttackResistence;
    public string LeftFixPositions;
    public string RightFixPositions;
    public int HealthPoints;
  }
}
