/*
 * Builds the text shown for a selected mission. Init reads a description entry for the mission,
 * upper-cases its title and keeps its text. It also builds a brief from four NGUI colour-tagged
 * lines: type, task, time and reward. The private helpers turn enum values or lists from the
 * mission DTO into localized, lower-cased text. Each helper falls back to the localized "unknown"
 * key when the data is absent.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace NewTerminal
{
    public class MissionDetail
    {
        private const string BriefKeyColor = "66C8BE"; 
        #region public fields
        public string Title;
        public string MissionBrief;
        public string MissionDescription;
        #endregion

        public void Init(MissionTypeDTO mission)
        {
            Descriptions.MissionTypeDescription mtd = MissionDesctiptions.GetMissionDescription(mission);
            MissionBrief = UpdateMissionDescription(mission, mtd);
            Title = mtd.Title.ToUpper();
            MissionDescription = mtd.Text;
        }

        public string UpdateMissionDescription(MissionTypeDTO mission, Descriptions.MissionTypeDescription missionDescr)
        {
            string missionDescription = string.Empty;

            // Produces text such as "[66C8BE]Mission type:[-] [FFD200]story[-]". The "[-]" tags
            // close each colour.
            missionDescription += GetBriefKey("Mission_type") + " [FFD200]" + GetMissionTypeKindLoc(mission.Kind).ToLower() + "[-]";
            missionDescription += "\n";
            missionDescription += GetBriefKey("Task") + " " + GetMissionTask(mission);
            missionDescription += "\n";
            // MaxMissionDuration is divided by 60 and rounded, so a value of 1800 shows as "30"
            // followed by the localized "min".
            missionDescription += GetBriefKey("Time") + " " + Mathf.Round(mission.MaxMissionDuration / 60) + " " + Localization.Localize("min");
            missionDescription += "\n";
            missionDescription += GetBriefKey("Reward") + " " + GetReward(mission);
            missionDescription += "\n";
            // Four more newlines pad the brief below the reward line.
            missionDescription += "\n\n\n\n";

            return missionDescription;
        }

        /// <summary>
        /// Lists only positive amounts, in the order gas, ore, gold, silver. For example, Gas 50
        /// and Gold 3 give "50 gas, 3 gold". If no amount is positive the result is an empty
        /// string, not "unknown".
        /// </summary>
        private string GetReward(MissionTypeDTO mission)
        {
            if (mission.CompleteResult == null) return Localization.Localize("unknown");

            MissionCompleteResultDTO cr = mission.CompleteResult;
            List<string> rewardResources = new List<string>();
            if (cr.Gas != null && cr.Gas > 0) rewardResources.Add(cr.Gas.Value + " " + Localization.Localize("GAS"));
            if (cr.Ore != null && cr.Ore > 0) rewardResources.Add(cr.Ore.Value + " " + Localization.Localize("ORE"));
            if (cr.Gold != null && cr.Gold > 0) rewardResources.Add(cr.Gold.Value + " " + Localization.Localize("GOLD"));
            if (cr.Silver != null && cr.Silver > 0) rewardResources.Add(cr.Silver.Value + " " + Localization.Localize("SILVER"));

            string reward = string.Empty;
            for (int i = 0; i < rewardResources.Count; i++)
            {
                reward += rewardResources[i];
                if (i != rewardResources.Count - 1) reward += ", ";
            }

            return reward.ToLower();
        }

        /// <summary>
        /// Each AborigineTypeId is matched against RacesKeywords by prefix, and the first matching
        /// key supplies the localized race. An id with no match adds nothing but its separator, so
        /// "A, , B" can occur.
        /// </summary>
        private string GetEnemies(MissionTypeDTO mission)
        {
            if (mission.Objectives == null || mission.Objectives.Count == 0) return Localization.Localize("unknown");

            List<string> enemies = new List<string>();
            foreach (var miso in mission.Objectives)
            {
                if (miso.AborigineTypeId != null) enemies.Add(miso.AborigineTypeId);
            }

            if (enemies.Count == 0) return Localization.Localize("unknown");
            string ens = string.Empty;
            for (int i = 0; i < enemies.Count; i++)
            {
                string race = null;
                string targetKeyWord = enemies[i];
                foreach (var racesKeyword in Races.RacesKeywords)
                {
                    if (targetKeyWord.StartsWith(racesKeyword.Key))
                    {
                        race = Localization.Localize(racesKeyword.Value);
                        break;
                    }
                }
                ens += race;
                if (i != enemies.Count - 1) ens += ", ";
            }

            return ens.ToLower();
        }

        /// <summary>
        /// A region or urbanization value outside the listed cases falls through to "unknown", just
        /// like a null one.
        /// </summary>
        private string GetUrbanization(MissionTypeDTO mission)
        {
            if (mission.Urbanization != null)
            {
                switch (mission.Urbanization.Value)
                {
                    case UrbanizationType.ВЫСОКАЯ:
                        return Localization.Localize("high");
                    case UrbanizationType.СРЕДНЯЯ:
                        return Localization.Localize("medium");
                    case UrbanizationType.НИЗКАЯ:
                        return Localization.Localize("low");
                }
            }

            return Localization.Localize("unknown");
        }

        private string GetRegion(MissionTypeDTO mission)
        {
            if (mission.Region != null)
            {
                switch (mission.Region.Value)
                {
                    case MapRegionType.АРКТИКА:
                        return Localization.Localize("arctic");
                    case MapRegionType.ДЖУНГЛИ:
                        return Localization.Localize("jungle");
                    case MapRegionType.ЛЕС:
                        return Localization.Localize("forest");
                    case MapRegionType.ПУСТЫНЯ:
                        return Localization.Localize("desert");
                }
            }

            return Localization.Localize("unknown");
        }

        /// <summary>
        /// Adds one entry per objective with a Type. A type outside the three cases adds an empty
        /// entry. For example, mining and cleaning objectives give "mining, cleaning" after
        /// localization and lower-casing.
        /// </summary>
        private string GetMissionTask(MissionTypeDTO mission)
        {
            if (mission.Objectives == null || mission.Objectives.Count == 0)
                return Localization.Localize("unknown");

            List<string> objectives = new List<string>();
            foreach (var miso in mission.Objectives)
            {
                if (miso.Type != null)
                {
                    string objective = string.Empty;
                    switch (miso.Type.Value)
                    {
                        case MissionObjectiveType.ДОБЫЧА:
                            objective = Localization.Localize("mining");
                            break;
                        case MissionObjectiveType.ЗАЧИСТКА:
                            objective = Localization.Localize("cleaning");
                            break;
                        case MissionObjectiveType.СКРИПТОВОЙ:
                            objective = Localization.Localize("scripting");
                            break;
                    }

                    objectives.Add(objective);
                }
            }

            if (objectives.Count == 0) return Localization.Localize("unknown");
            string mt = string.Empty;
            for(int i = 0; i < objectives.Count;i++)
            {
                mt += objectives[i];
                if (i != objectives.Count - 1) mt += ", ";
            }

            return mt.ToLower();
        }

        /// <summary>
        /// The label text is localized, then wrapped in the cyan colour tag and given a trailing
        /// colon.
        /// </summary>
        private string GetBriefKey(string locKey)
        {
            return "[66C8BE]" + Localization.Localize(locKey) + ":[-]";
        }

        private string GetMissionTypeKindLoc(MissionTypeKind? kind)
        {
            if (kind != null)
            {
                switch (kind.Value)
                {
                    case MissionTypeKind.СЮЖЕТНАЯ:
                        return Localization.Localize("story");
                    case MissionTypeKind.ФАРМИНГОВАЯ:
                        return Localization.Localize("farm");
                }
            }

            return Localization.Localize("unknown");
        }
    }
}
