/*
 * Holds an optional account id, landing and target points, visit points and a path.
 */
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Model
{
    public class MarkersDTO
    {
        public long? AccountId;
        public FloatCoord LandingPoint;
        public FloatCoord TargetPoint;
        public List<FloatCoord> VisitPoints;
        public Path Path;
    }
}
