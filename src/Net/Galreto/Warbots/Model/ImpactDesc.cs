/*
 * Holds an impact's settings as public fields. The Nullable ones (Period, Duration,
 * MaxMissionPack) may be absent.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class ImpactDesc
  {
    public string Id;
    public int Cooldown;
    public int Level;
    public Nullable<int> Period;
    public Nullable<int> Duration;
    public int ItemsPerWarehouseCell;
    public Nullable<int> MaxMissionPack;
    public ProduceCost ProduceCost;
  }
}
