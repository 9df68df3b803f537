/*
 * Plain data for one chasis module instance: health, Id, ModuleId, load limit, road speed, tier,
 * type, resistance and weight.
 */
namespace Net.Galreto.Warbots.Model
{
    public class ChasisModuleInstance
    {
        public int HealthPoints;
        public string Id;
        public string ModuleId;
        public int LoadLimit;
        public int RoadSpeed;
        public TierEnum? Tier;
        public ChasisType? Type;
        public AttackResistence AttackResistence;
        public int Weight;
    }
}
