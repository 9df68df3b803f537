/*
 * Pairs an impact Id with its AvailableCount as public fields.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class ImpactDTO
  {
    public string Id;
    public int AvailableCount;
  }
}
