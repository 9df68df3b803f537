/*
 * Holds a hand module's Id, resistances, produce cost, starting hit points, weight and an optional
 * tier.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class HandModuleDTO
  {
    public string Id;
    public AttackResistence AttackResistence;
    public ProduceCost ProduceCost;
    public int InitHitPoints;
    public int Weight;
    public Nullable<TierEnum> Tier;
  }
}
