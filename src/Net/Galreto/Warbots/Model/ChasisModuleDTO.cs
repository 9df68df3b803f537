/*
 * Plain data for a chasis module definition: hit points, weight, resistance and cost, plus
 * optional rotate speeds, road speed, load limit, type and tier.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class ChasisModuleDTO
    {
        public string Id;
        public int InitHitPoints;
        public int Weight;
        public AttackResistence AttackResistence;
        public ProduceCost ProduceCost;
        public float? ChasisRotateSpeed;
        public float? BodyRotateSpeed;
        public int? RoadSpeed;
        public int? LoadLimit;
        public ChasisType? Type;
        public TierEnum? Tier;
    }
}
