/*
 * Holds eight integer counters of spawned, created, destroyed and collected objects for a mission
 * account.
 */
namespace Net.Galreto.Warbots.Model
{
    public class MissionAccountStatistics
    {
        public int SpawnedAbo;
        public int CreatedBuildings;
        public int SpawnedStaticBonusBoxes;
        public int ResourcePointsCount;
        public int KilledAbo;
        public int DestroyedBuildings;
        public int CollectedStaticBonusBoxes;
        public int CreatedRigs;
    }
}
