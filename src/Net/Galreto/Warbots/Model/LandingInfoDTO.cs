using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
  /// <summary>
  /// Has no transformer of its own in this group.
  /// </summary>
  public class LandingInfoDTO
  {
    public Point Point; //location of landing
  }
}
