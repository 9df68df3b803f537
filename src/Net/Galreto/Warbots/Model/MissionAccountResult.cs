/*
 * Holds one account's results from a mission: profile strings, rating and match-making numbers,
 * kill and damage totals, resources mined, spent and granted, reputation changes, and collections
 * of kills, impacts, bots, artifacts, modules and schemes.
 */
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Model
{
    public class MissionAccountResult
    {
        public long AccountId;
        public MissionAccountStatistics Statistics;
        public string NickName;
        public string AvatarId;
        public long Mmr;
        public int Rate;
        public int RespawnCount;
        public int KillCount;
        public long TotalDamage;
        /// <summary>
        /// Nullable, so a result may carry no finish kind; the transformer stores it as a nullable
        /// short.
        /// </summary>
        public MissionFinishKind? PvpFinishKind;
        public string Password;
        public long RatePointsChange;
        public long MinedOre;
        public long MinedGas;
        public long MinedSilver;
        public long SpentGas;
        public long SpentOre;
        public long SpentSilver;
        public long RigsCreatedCount;
        public long TurretsCreatedCount;
        public long ReputationEarthChildren;
        public long ReputationKepler;
        public long ReputationSpaceBrothers;
        public long ReputationRaleneaUnion;
        public long BonusGold;
        public long BonusSilver;
        public long BonusGas;
        public long BonusOre;
        public long DecrementGas;
        public long DecrementOre;
        /// <summary>
        /// MissionAborigineKillResult does not override equality, so this set keeps two entries
        /// with the same type id and count when they are separate objects.
        /// </summary>
        public HashSet<MissionAborigineKillResult> AborigineKills;
        public HashSet<MissionWarbotKillResult> WarbotKills;
        public HashSet<MissionUsedImpactResult> LeftImpacts;
        public HashSet<String50> DiedBots;
        public int StartWarbots;
        public int FinishedWarbots;
        public long TotalToAboDamage;
        public long TotalToBotsDamage;
        public long TotalToBuildingsDamage;
        public long DestroyedWarbots;
        public long DiedWarbots;
        public long PvpRateDiff;
        public long PvpMMRDiff;
        public HashSet<String50> ArtifactIds;
        public List<String50> Modules;
        public HashSet<ImpactInfoDTO> Impacts;
        public HashSet<String50> Schemes;
    }
}
