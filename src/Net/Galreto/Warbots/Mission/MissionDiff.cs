/*
 * Gathers one tick's mission changes: new objects, per-object diff properties, shots, impact
 * updates and applications, deaths, teleports, respawns, bonus boxes, pointers, tasks, account
 * changes and power-ups. The constructor creates only some of the lists. Every other reference
 * field, including the byte arrays, stays null until assigned, so readers must check before use.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.Mission
{
    public class MissionDiff
    {
        /// <summary>
        /// A pointer position with the type and id of the object it targets.
        /// </summary>
        public struct PointerInfo
        {
            public Vector3 Pos;

            public DynamicObjectType TargetType;
            public int TargetId;
        }

        public struct ApplyEnergy
        {
            public string ImpactId;
            public byte WarbotId;
        }

        public struct ApplyNapalm
        {
            public string ImpactId;
            public Vector3 Coord;
            public float Radius;
        }

        /// <summary>
        /// ApplyImpact is a struct, so ApplyImpacts lives inside each MissionDiff. Copying it
        /// copies the two list references, not the lists.
        /// </summary>
        public struct ApplyImpact
        {
            public List<ApplyEnergy> ListIdBotToEnergyCartridge;
            public List<ApplyNapalm> ListCoordNapalm;
        }

        public struct WarbotRespawn
        {
            public byte LocalId;
            public int Health;
            public int Shield;
            public float X;
            public float Y;
        }

        /// <summary>
        /// For each warbot local id, the countdown value reported before respawn.
        /// </summary>
        public struct WarbotRespawnInfo
        {
            public byte LocalId;
            public int CountdownBeforeRespawn;
        }

        public ApplyImpact ApplyImpacts;

        public List<WarbotStartState> WarBots;
        public List<AborigineStartState> Aborigines;
        public List<RigStartState> Rigs;
        public List<MarkersDTO> Markers;

        public int Tick;

        public List<CharacterDiffProperty> WarBotsProperty;
        public List<CharacterDiffProperty> ConstructionProperty;
        public List<AborigineDiffProperty> AboriginesProperty;
        public List<Shoots> AllShoots;
        public List<ImpactDiffProperty> ImpactProperty;
        public List<RigDiffProperty> RigsProperty;

        public byte[] DeadAborigines;
        public byte[] TeleportWarbots;
        public byte[] DeadWarbots;
        public List<WarbotRespawn> RespawnWarbots;
        public byte[] VisibleAborigines;
        public List<DOEventDTO> Events;

        public List<CharacterManager.MyBox> AddBonusBoxes;
        public List<int> RemoveBonusBoxes;
		public List<KeyValuePair<int, int>> PickUpBonusBox;

        public List<PointerInfo> MainPointers;
        public List<PointerInfo> SecondPointers;

        public List<WarbotRespawnInfo> WarbotsRespawnInfo;

        public byte[] Tasks;
        public byte CurrentTask;
        public bool DirtyCurrentTask;

        public List<AccountChangesDTO> AccountChanges;

        public List<CharacterManager.PowerUpInfo> PowerUps;
        public List<short> RemovePowerUps;

        /// <summary>
        /// Allocates the warbot and aborigine start-state lists, their diff-property lists, shots,
        /// impact diffs and both ApplyImpacts lists. Rigs, Markers, ConstructionProperty,
        /// RigsProperty, respawn, event, bonus-box, pointer, account and power-up fields stay null.
        /// </summary>
        public MissionDiff(int tick)
        {
            DeadAborigines = null;
            DeadWarbots = null;
            DirtyCurrentTask = false;
            Tick = tick;
            WarBotsProperty = new List<CharacterDiffProperty>();
            AboriginesProperty = new List<AborigineDiffProperty>();
            AllShoots = new List<Shoots>();
            ImpactProperty = new List<ImpactDiffProperty>();
            WarBots = new List<WarbotStartState>();
            Aborigines = new List<AborigineStartState>();
            ApplyImpacts.ListCoordNapalm = new List<ApplyNapalm>();
            ApplyImpacts.ListIdBotToEnergyCartridge = new List<ApplyEnergy>();
        }
    }
}
