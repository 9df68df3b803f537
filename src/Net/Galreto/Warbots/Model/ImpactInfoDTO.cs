/*
 * Pairs an ImpactId with an integer Amount as public fields.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  public class ImpactInfoDTO
  {
    public string ImpactId;
    public int Amount;
  }
}
