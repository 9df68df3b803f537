/*
 * Holds the Circle set of a lake; Circles may be null.
 */
using Net.Galreto.Warbots.Serialization;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Model
{
  public class Lake
  {
    public HashSet<Circle> Circles;
  }
}
