/*
 * Plain data for one body module instance: its Id, a ModuleId, teleport state, rotate speed,
 * power, weight, tier, resistance, module limit and health.
 */
namespace Net.Galreto.Warbots.Model
{
    public class BodyModuleInstance
    {
        public string Id;
        public string ModuleId;
        public bool TeleportActivated;
        public float BodyRotateSpeed;
        public int GeneratePower;
        public int Weight;
        public TierEnum? Tier;
        public AttackResistence AttackResistence;
        public int TeleportPower;
        public int MaxInternalModulesCount;
        public int HealthPoints;
    }
}
