/*
 * Pairs an optional GunType with an integer Count.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class GunTypeModulesCount
  {
    public Nullable<GunType> Type;
    public int Count;
  }
}
