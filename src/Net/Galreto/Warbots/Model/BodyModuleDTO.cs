/*
 * Plain data for a body module definition: hit points, weight, resistances, cost, and an optional
 * rotate speed and tier.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class BodyModuleDTO
    {
        public string Id;
        public int InitHitPoints;
        public int Weight;
        public AttackResistence AttackResistence;
        public ProduceCost ProduceCost;
        public float? BodyRotateSpeed;
        public TierEnum? Tier;
    }
}
