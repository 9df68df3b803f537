// Stand-in for the game server: missions. terminal.* (the mission types of the data file), briefing.* (starting a
// mission, with its restrictions), and mission.* (the battle: a small map, the player's robots and a group of natives,
// run on a timer per mission, one diff a second; its result credited to the account).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // terminal.AvailableMissionTypes: the mission types; each names the natives its battle holds.
        public List<MissionTypeSeed> MissionTypes { get; set; } = new List<MissionTypeSeed>();
        public BattleSeed Battle { get; set; } = new BattleSeed();
    }

    public class MissionTypeSeed
    {
        public string Id { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public MissionTypeKind Kind { get; set; }
        // Seconds.
        public int MaxMissionDuration { get; set; } = 25;
        public string QuestGiverId { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public MapRegionType Region { get; set; }
        public int Rate { get; set; }
        public List<ObjectiveSeed> Objectives { get; set; } = new List<ObjectiveSeed>();
        // What a completed mission gives.
        public long Gold { get; set; }
        public long Silver { get; set; }
        public long Gas { get; set; }
        public long Ore { get; set; }
        public int MinWarbots { get; set; } = 1;
        public int MaxWarbots { get; set; } = 5;
        public List<NativeSeed> Natives { get; set; } = new List<NativeSeed>();
        // An EntityWindow id (Resources/Game/Information/EntityWindow.xml) shown when the battle is first watched.
        public string StartWindow { get; set; }
        // The battle tasks the robots can be given (Battle.Attack, Hold, Collect).
        public List<byte> Tasks { get; set; } = new List<byte> { Battle.Attack, Battle.Hold, Battle.Collect };
        // The map's buildings, drops, power-ups and resource points.
        public List<BuildingSeed> Buildings { get; set; } = new List<BuildingSeed>();
        public List<PickupSeed> Drops { get; set; } = new List<PickupSeed>();
        public List<PickupSeed> PowerUps { get; set; } = new List<PickupSeed>();
        public List<PickupSeed> ResourcePoints { get; set; } = new List<PickupSeed>();
        // The box a completed mission with at least LootStars stars gives; it goes to transit storage.
        public BoxSeed LootBox { get; set; }
        public int LootStars { get; set; } = 1;
    }

    // A building: a design object (Resources/Game/Information/DesignObjectInformation.xml) that the robots can destroy.
    public class BuildingSeed
    {
        public int ObjectId { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public int Hp { get; set; } = 100;
    }

    // A drop (its resources), a power-up (a StaticProperties power-up id; the health it restores) or a resource point
    // (its resource and capacity; a robot there captures it and a rig is built on it).
    public class PickupSeed
    {
        public string Id { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public long Ore { get; set; }
        public long Gas { get; set; }
        public int Hp { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public ResourceType Resource { get; set; }
        public int Capacity { get; set; }
    }

    public class ObjectiveSeed
    {
        [JsonConverter(typeof(JsonStringEnumConverter))] public MissionObjectiveType Type { get; set; }
        public int Amount { get; set; }
        public string AborigineTypeId { get; set; }
    }

    // A group of natives of one type, placed around (X, Y) in the server's axis.
    public class NativeSeed
    {
        public string TypeId { get; set; }
        public int Count { get; set; } = 1;
        public float X { get; set; }
        public float Y { get; set; }
        public int Hp { get; set; } = 50;
        public int Damage { get; set; } = 5;
        public float Range { get; set; } = 15;
        public float Speed { get; set; } = 3;
        public int Race { get; set; }
        public int Kind { get; set; }
        public int Danger { get; set; }
    }

    public class BattleSeed
    {
        // Map side in tiles of GlobalSizeMap.SizeTile (30) units.
        public int MapTiles { get; set; } = 4;
        public float StartX { get; set; } = 20;
        public float StartY { get; set; } = 20;
        // Robot speed per second for each point of the chassis' road speed.
        public float SpeedPerRoadSpeed { get; set; } = 0.5f;
        // Resources mined per native killed.
        public long OrePerKill { get; set; } = 10;
        public long GasPerKill { get; set; } = 5;
        // Points per native killed; the stars are the share of the mission's points reached.
        public long PointsPerKill { get; set; } = 100;
        public float Star1 { get; set; } = 0.3f;
        public float Star2 { get; set; } = 0.6f;
        public float Star3 { get; set; } = 0.9f;
        // Seconds from mission.Evacuation until the robots leave.
        public int EvacuationTime { get; set; } = 3;
        // Units between two cells of a formation (mission.SetBotsShape).
        public float FormationCell { get; set; } = 4;
        // How near a robot comes to a drop, power-up or resource point to take it.
        public float PickupRange { get; set; } = 4;
        // A rig's health; it is built in three ticks.
        public int RigHp { get; set; } = 60;
    }

    // A robot or a native in a battle. Positions in the server's axis.
    public class Fighter
    {
        public byte Id;
        public float X;
        public float Y;
        public float Angle;
        public int Hp;
        public int MaxHp;
        public int Damage;
        public float Range;
        public float Speed;
        public char Weapon;
        public Robot Robot;
        public NativeSeed Native;
        public BuildingSeed Building;
        public Fighter Target;
        // A robot's account and side; robots of another pass are its enemies.
        public Account Owner;
        public string Pass;

        public bool Dead
        {
            get { return Hp <= 0; }
        }

        public float Distance(float x, float y)
        {
            return (float)Math.Sqrt((X - x) * (X - x) + (Y - y) * (Y - y));
        }

        // Moves up to step toward (x, y); true when there.
        public bool MoveToward(float x, float y, float step)
        {
            float d = Distance(x, y);
            if (d > 0.001f)
                Angle = (float)Math.Atan2(y - Y, x - X);
            if (d <= step)
            {
                X = x;
                Y = y;
                return true;
            }
            X += (x - X) / d * step;
            Y += (y - Y) / d * step;
            return false;
        }
    }

    // A drop, power-up or resource point of a battle; a resource point taken gets a rig (Hp of MaxHp, built when full).
    public class Pickup
    {
        public byte Id;
        public PickupSeed Seed;
        public bool Taken;
        public bool RigNew;
        public int RigHp;
        public int RigMaxHp;
    }

    public class BattleImpact
    {
        public byte LocalId;
        public ImpactSeed Seed;
        public int Count;
        public int Used;
        public int CooldownLeft;
    }

    // One running mission of one account.
    public class Battle
    {
        // The battle tasks, the ids of the HUD's task entries: the robots go for the enemies, hold their place, or collect
        // the map's drops, power-ups and resource points.
        public const byte Attack = 0;
        public const byte Hold = 1;
        public const byte Collect = 2;

        public long Id;
        public Account Owner;
        public MissionTypeSeed Type;
        public BattleSeed Rules;
        public CurrentMissionDTO Current;
        public List<Fighter> Bots = new List<Fighter>();
        public List<Fighter> Natives = new List<Fighter>();
        public List<BattleImpact> Impacts = new List<BattleImpact>();
        public List<FloatCoord> VisitPoints = new List<FloatCoord>();
        public FloatCoord TargetPoint;
        public byte Task = Hold;
        // The danger type whose enemies the robots shoot first (mission.SetDangerType).
        public DangerType? Danger;
        // Each robot's place around Anchor by its name (mission.SetBotsShape), and the point the robots hold.
        public Dictionary<string, FloatCoord> Shape = new Dictionary<string, FloatCoord>();
        public FloatCoord Anchor;
        public List<Fighter> Buildings = new List<Fighter>();
        public List<Pickup> Drops = new List<Pickup>();
        public List<Pickup> PowerUps = new List<Pickup>();
        public List<Pickup> ResourcePoints = new List<Pickup>();
        public int Tick;
        public int Kills;
        public long DamageToNatives;
        public int EvacuateAt = -1;
        public bool Evacuated;
        public bool StartWindowShown;
        public byte Awacs;
        public GameServer.Session Watcher;
        public Timer Timer;
        public MissionResult Result;
        public Box Loot;
        // This tick's events, sent with its diff and then cleared.
        public List<(Fighter shooter, Fighter target)> Shots = new List<(Fighter, Fighter)>();
        public List<byte> DiedBots = new List<byte>();
        public List<byte> DiedNatives = new List<byte>();
        public List<(string impactId, byte botId)> Energy = new List<(string, byte)>();
        public List<(string impactId, float x, float y, int radius)> Napalms = new List<(string, float, float, int)>();
        public List<(Pickup drop, byte botId)> PickedDrops = new List<(Pickup, byte)>();
        public List<Pickup> TakenPowerUps = new List<Pickup>();
        public List<Pickup> BuiltRigs = new List<Pickup>();
        public bool MarkersChanged = true;
        // The tasks and the current one, and the danger types, go with the next diff.
        public bool TasksChanged = true;
        public bool DangersChanged = true;

        // The robots on the map: the owner's, and in an arena battle those of the other members too.
        public virtual IEnumerable<Fighter> AllBots
        {
            get { return Bots; }
        }

        public float Size
        {
            get { return Rules.MapTiles * 30f; }
        }

        public bool Over
        {
            get { return Result != null; }
        }

        // One second: boosters cool down, robots go to their visit point, natives close in, everyone in range shoots
        // the nearest enemy. True when the mission ends (one side gone, evacuated, or time up). Evacuated robots have
        // left the map: they neither move nor shoot nor are shot.
        public bool Step()
        {
            Tick++;
            foreach (BattleImpact i in Impacts)
                i.CooldownLeft = Math.Max(0, i.CooldownLeft - 1);
            if (EvacuateAt >= 0 && Tick >= EvacuateAt)
                Evacuated = true;
            List<Fighter> bots = Evacuated ? new List<Fighter>() : Bots.Where(b => !b.Dead).ToList();
            List<Fighter> enemies = Natives.Concat(Buildings).Where(e => !e.Dead).ToList();
            if (VisitPoints.Count > 0)
            {
                FloatCoord p = VisitPoints[0];
                bool arrived = false;
                for (int k = 0; k < bots.Count; k++)
                    arrived |= TakePlace(p, bots[k], k);
                if (arrived)
                {
                    VisitPoints.RemoveAt(0);
                    Anchor = p;
                    MarkersChanged = true;
                }
            }
            else
                for (int k = 0; k < bots.Count; k++)
                {
                    Fighter bot = bots[k];
                    Fighter enemy = Task == Attack ? Choose(bot, enemies, float.MaxValue) : null;
                    Pickup pickup = Task == Collect ? Drops.Concat(PowerUps).Concat(ResourcePoints).Where(x => !x.Taken)
                        .OrderBy(x => bot.Distance(x.Seed.X, x.Seed.Y)).FirstOrDefault() : null;
                    if (enemy != null && enemy.Distance(bot.X, bot.Y) > bot.Range * 0.8f)
                        bot.MoveToward(enemy.X, enemy.Y, bot.Speed);
                    else if (pickup != null)
                        bot.MoveToward(pickup.Seed.X, pickup.Seed.Y, bot.Speed);
                    else if (Task == Hold && Anchor != null)
                        TakePlace(Anchor, bot, k);
                }
            Take(bots);
            foreach (Fighter n in Natives.Where(n => !n.Dead))
            {
                Fighter near = Nearest(n, bots);
                if (near != null && near.Distance(n.X, n.Y) > n.Range * 0.8f)
                    n.MoveToward(near.X, near.Y, n.Speed);
            }
            foreach (Fighter bot in bots)
                bot.Target = Choose(bot, enemies, bot.Range);
            foreach (Fighter n in Natives.Where(n => !n.Dead))
            {
                Fighter target = Nearest(n, bots);
                n.Target = target != null && target.Distance(n.X, n.Y) <= n.Range ? target : null;
            }
            foreach (Fighter shooter in bots.Concat(Natives.Where(n => !n.Dead)).Where(f => f.Target != null && f.Damage > 0))
                Shots.Add((shooter, shooter.Target));
            foreach (var (shooter, target) in Shots)
                Hit(target, shooter.Damage, shooter.Robot != null);
            foreach (Pickup r in ResourcePoints.Where(r => r.Taken && r.RigHp < r.RigMaxHp && !r.RigNew))
            {
                r.RigHp = Math.Min(r.RigMaxHp, r.RigHp + r.RigMaxHp / 3);
                BuiltRigs.Add(r);
            }
            return Evacuated || Bots.All(b => b.Dead) || Natives.All(n => n.Dead) || Tick >= Type.MaxMissionDuration;
        }

        public void Hit(Fighter target, int damage, bool byRobot)
        {
            if (target.Dead)
                return;
            target.Hp = Math.Max(0, target.Hp - damage);
            if (byRobot && target.Native != null)
                DamageToNatives += damage;
            if (!target.Dead)
                return;
            DangersChanged = true;
            if (target.Robot != null)
                DiedBots.Add(target.Id);
            else if (target.Native != null)
            {
                DiedNatives.Add(target.Id);
                Kills++;
            }
        }

        private static Fighter Nearest(Fighter from, IEnumerable<Fighter> others)
        {
            return others.OrderBy(o => o.Distance(from.X, from.Y)).FirstOrDefault();
        }

        public static DangerType DangerOf(Fighter enemy)
        {
            return enemy.Building != null ? DangerType.OBJECT : (DangerType)enemy.Native.Danger;
        }

        // A robot's enemy within reach: the nearest of the danger type given first, else the nearest native, else the
        // nearest building.
        private Fighter Choose(Fighter bot, List<Fighter> enemies, float reach)
        {
            List<Fighter> near = enemies.Where(e => !e.Dead && e.Distance(bot.X, bot.Y) <= reach).OrderBy(e => e.Distance(bot.X, bot.Y)).ToList();
            return near.FirstOrDefault(e => DangerOf(e) == Danger) ?? near.FirstOrDefault(e => e.Native != null) ?? near.FirstOrDefault();
        }

        // Moves the robot toward its place around p: its cell of the shape sent (logged when it gets there), else a line
        // 8 units apart. True when it is there.
        private bool TakePlace(FloatCoord p, Fighter bot, int k)
        {
            FloatCoord cell;
            bool shaped = Shape.TryGetValue(bot.Robot.Warbot.Name, out cell);
            float x = p.X + (shaped ? cell.X : 0), y = p.Y + (shaped ? cell.Y : k * 8);
            bool moving = bot.X != x || bot.Y != y;
            bool there = bot.MoveToward(x, y, bot.Speed);
            if (shaped && moving && there)
                GameServer.Log("mission " + Id + ": " + bot.Robot.Warbot.Name + " takes its place (" + x + ", " + y + ")");
            return there;
        }

        // Robots within reach of a drop pick it up, of a power-up take it (it restores health), of a resource point
        // capture it (a rig is built there).
        private void Take(List<Fighter> bots)
        {
            foreach (Pickup x in Drops.Concat(PowerUps).Concat(ResourcePoints).Where(x => !x.Taken))
            {
                Fighter bot = bots.FirstOrDefault(f => f.Distance(x.Seed.X, x.Seed.Y) <= Rules.PickupRange);
                if (bot == null)
                    continue;
                x.Taken = true;
                string what = "resource point " + x.Id;
                if (Drops.Contains(x))
                {
                    PickedDrops.Add((x, bot.Id));
                    what = "drop " + x.Id;
                }
                else if (PowerUps.Contains(x))
                {
                    bot.Hp = Math.Min(bot.MaxHp, bot.Hp + x.Seed.Hp);
                    TakenPowerUps.Add(x);
                    what = "power-up " + x.Seed.Id;
                }
                else
                {
                    x.RigNew = true;
                    x.RigMaxHp = Rules.RigHp;
                    x.RigHp = Rules.RigHp / 3;
                }
                GameServer.Log("mission " + Id + ": " + bot.Robot.Warbot.Name + " took " + what);
            }
        }

        public bool Inside(float x, float y)
        {
            return x >= 0 && y >= 0 && x <= Size && y <= Size;
        }

        // Completed when every native is gone; points by kills, stars by the share of the points reached.
        public virtual MissionResult MakeResult(long now)
        {
            bool completed = Natives.All(n => n.Dead);
            long maxPoints = Natives.Count * Rules.PointsPerKill;
            long points = Kills * Rules.PointsPerKill;
            float share = maxPoints == 0 ? 0 : (float)points / maxPoints;
            int stars = (share >= Rules.Star1 ? 1 : 0) + (share >= Rules.Star2 ? 1 : 0) + (share >= Rules.Star3 ? 1 : 0);
            var account = new MissionAccountResult
            {
                AccountId = Owner.Id,
                NickName = Owner.Info.NickName,
                AvatarId = Owner.Info.AvatarId,
                KillCount = Kills,
                TotalDamage = DamageToNatives,
                TotalToAboDamage = DamageToNatives,
                MinedOre = Kills * Rules.OrePerKill + Drops.Where(d => d.Taken).Sum(d => d.Seed.Ore),
                MinedGas = Kills * Rules.GasPerKill + Drops.Where(d => d.Taken).Sum(d => d.Seed.Gas),
                BonusGold = completed ? Type.Gold : 0,
                BonusSilver = completed ? Type.Silver : 0,
                BonusGas = completed ? Type.Gas : 0,
                BonusOre = completed ? Type.Ore : 0,
                StartWarbots = Bots.Count,
                FinishedWarbots = Bots.Count(b => !b.Dead),
                DiedWarbots = Bots.Count(b => b.Dead),
                DiedBots = new HashSet<String50>(Bots.Where(b => b.Dead).Select(b => new String50 { Value = b.Robot.Warbot.Name })),
                Statistics = new MissionAccountStatistics
                {
                    SpawnedAbo = Natives.Count,
                    KilledAbo = Kills,
                    CreatedBuildings = Buildings.Count,
                    DestroyedBuildings = Buildings.Count(f => f.Dead),
                    SpawnedStaticBonusBoxes = Drops.Count,
                    CollectedStaticBonusBoxes = Drops.Count(d => d.Taken),
                    ResourcePointsCount = ResourcePoints.Count,
                    CreatedRigs = ResourcePoints.Count(r => r.Taken)
                },
                AborigineKills = new HashSet<MissionAborigineKillResult>(Natives.Where(n => n.Dead).GroupBy(n => n.Native.TypeId)
                    .Select(g => new MissionAborigineKillResult { AborigineTypeId = g.Key, Count = g.Count() })),
                LeftImpacts = new HashSet<MissionUsedImpactResult>(Impacts.Select(i => new MissionUsedImpactResult { ImpactId = i.Seed.Id, LeftCount = i.Count, UsedCount = i.Used })),
                WarbotKills = new HashSet<MissionWarbotKillResult>(),
                ArtifactIds = new HashSet<String50>(),
                Modules = new List<String50>(),
                Impacts = new HashSet<ImpactInfoDTO>(),
                Schemes = new HashSet<String50>()
            };
            return new MissionResult
            {
                MissionId = Id,
                OwnerAccountId = Owner.Id,
                MissionTypeId = Type.Id,
                MissionTypeInfo = GameServer.MissionTypeDto(Type),
                MissionDuration = Tick,
                Completed = completed,
                AccountResults = new HashSet<MissionAccountResult> { account },
                Stars = stars,
                MaxPoints = maxPoints,
                Points = points,
                PveRate = Type.Rate,
                Star1coef = Rules.Star1,
                Star2coef = Rules.Star2,
                Star3coef = Rules.Star3,
                StartTimestamp = Current.MissionStartTimestamp,
                FinishTimestamp = now
            };
        }
    }

    public partial class Account
    {
        public List<Battle> Battles = new List<Battle>();
    }

    public partial class GameServer
    {
        private const string NativesPass = "natives";
        private static long nextMissionId;

        private Dictionary<string, Handler> MissionHandlers()
        {
            return new Dictionary<string, Handler>
            {
                { "terminal.GetAvailableMissionTypes", Player(GetAvailableMissionTypes) },
                { "terminal.GetMissionType", Player(GetMissionType) },
                { "briefing.StartMission", Player(StartMission) },
                { "briefing.GetLastImpactSet", Player(GetLastImpactSet) },
                { "mission.WantToSeeMission", Player(WantToSeeMission) },
                { "mission.DontWantToSeeMission", Player((s, p) => InBattle(s, p, b => { if (b.Watcher == s) b.Watcher = null; })) },
                { "mission.EnvironmentLoaded", Player((s, p) => { }) },
                { "mission.ValidateAddVisitPoint", Player((s, p) => InBattle(s, p, b => s.Reply("mission.ValidateAddVisitPointResponse", Ok(b.Inside(p.GetFloat("pos.x"), p.GetFloat("pos.y")))))) },
                { "mission.AddVisitPoint", Player(AddVisitPoint) },
                { "mission.RemoveVisitPoint", Player(RemoveVisitPoint) },
                { "mission.SetOperationalPosition", Player(SetOperationalPosition) },
                { "mission.ImpactEnergyCartridge", Player(ImpactEnergyCartridge) },
                { "mission.ImpactNapalmPrepare", Player(ImpactNapalmPrepare) },
                { "mission.ImpactNapalm", Player(ImpactNapalm) },
                { "mission.AwacsStateChange", Player(AwacsStateChange) },
                { "mission.TaskChange", Player(TaskChange) },
                { "mission.SetDangerType", Player(SetDangerType) },
                { "mission.SelectedWarbot", Player((s, p) => { }) },
                { "mission.SelectedAborigene", Player((s, p) => { }) },
                { "mission.SelectedConstruction", Player((s, p) => { }) },
                { "mission.ClientActionFinished", Player((s, p) => { }) },
                { "mission.WindowClosed", Player((s, p) => Log(s + " window " + p.GetUtfString("windowId") + " closed: " + p.GetUtfString("resultId"))) },
                { "mission.SetBotsShape", Player(SetBotsShape) },
                { "mission.Evacuation", Player(Evacuation) },
                { "mission.CancelEvacuation", Player((s, p) => InBattle(s, p, b => b.EvacuateAt = -1)) },
                { "mission.GetMissionResult", Player(GetMissionResult) },
            };
        }

        public static MissionTypeDTO MissionTypeDto(MissionTypeSeed t)
        {
            return new MissionTypeDTO
            {
                Id = t.Id,
                Kind = t.Kind,
                MaxMissionDuration = t.MaxMissionDuration,
                QuestGiverId = t.QuestGiverId,
                Region = t.Region,
                Urbanization = UrbanizationType.НИЗКАЯ,
                Rate = t.Rate,
                Objectives = new HashSet<MissionObjectiveDTO>(t.Objectives.Select(o => new MissionObjectiveDTO
                {
                    Type = o.Type,
                    Amount = o.Amount,
                    AborigineTypeId = o.AborigineTypeId,
                    KillTasks = new HashSet<MissionKillTaskDTO>()
                })),
                CompleteResult = new MissionCompleteResultDTO { Gold = t.Gold, Silver = t.Silver, Gas = t.Gas, Ore = t.Ore, ArtifactIds = new HashSet<String50>() }
            };
        }

        private static ISFSObject Ok(bool ok)
        {
            ISFSObject o = new SFSObject();
            o.PutBool("ok", ok);
            return o;
        }

        // ---- terminal.

        // {showFarmMissions, showPvpMissions, showStoryMissions} -> {missionTypes: array of MissionTypeDTO bytes}:
        // the kinds asked for, minus completed story missions (the tutorial's are started by the tutorial alone).
        private void GetAvailableMissionTypes(Session s, ISFSObject p)
        {
            var completed = new HashSet<string>(s.Account.FinishedMissions.Where(m => m.Completed).Select(m => m.MissionTypeId));
            ISFSArray types = new SFSArray();
            foreach (MissionTypeSeed t in seed.MissionTypes)
            {
                bool shown = t.Kind == MissionTypeKind.ФАРМИНГОВАЯ ? p.GetBool("showFarmMissions")
                    : t.Kind == MissionTypeKind.PVP ? p.GetBool("showPvpMissions")
                    : t.Kind == MissionTypeKind.TUTORIAL ? false
                    : p.GetBool("showStoryMissions") && !completed.Contains(t.Id);
                if (shown)
                    types.AddByteArray(Bytes(MissionTypeDTOTransformer.ToArray(MissionTypeDto(t))));
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("missionTypes", types);
            s.Reply("terminal.AvailableMissionTypes", reply);
        }

        // {missionTypeId} -> {missionType: MissionTypeDTO bytes (null when unknown)}.
        private void GetMissionType(Session s, ISFSObject p)
        {
            MissionTypeSeed t = seed.MissionTypes.Find(m => m.Id == p.GetUtfString("missionTypeId"));
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("missionType", Bytes(MissionTypeDTOTransformer.ToArray(t == null ? null : MissionTypeDto(t))));
            s.Reply("terminal.MissionType", reply);
        }

        // ---- briefing.

        // Why the account cannot start this mission with these robots and boosters (empty: it can).
        public List<MissionRestriction> Restrictions(Account a, MissionTypeSeed t, NewMissionDTO m)
        {
            var r = new List<MissionRestriction>();
            Action<MissionRestrictionType, string> add = (type, param) => r.Add(new MissionRestriction { Type = type, Param = param });
            if (t == null)
            {
                add(MissionRestrictionType.MISSION_TYPE_NOT_FOUND, m.MissionTypeId);
                return r;
            }
            List<GlobalBotInfo> bots = m.BotsToPlay ?? new List<GlobalBotInfo>();
            if (bots.Count < t.MinWarbots)
                add(MissionRestrictionType.NOT_ENOUGH_WARBOTS, t.MinWarbots.ToString());
            if (bots.Count > t.MaxWarbots)
                add(MissionRestrictionType.TOO_MUCH_WARBOTS, t.MaxWarbots.ToString());
            var busy = new HashSet<Robot>(a.Battles.Where(b => !b.Over).SelectMany(b => b.Bots).Select(f => f.Robot));
            foreach (GlobalBotInfo g in bots)
            {
                Robot robot = FindRobot(a, g.BotName);
                WarbotInfo info = robot == null ? null : Info(robot);
                if (robot == null || robot.Warbot.ChasisModuleInstance == null || robot.Warbot.BodyModuleInstance == null)
                    add(MissionRestrictionType.WARBOT_IS_INVALID, g.BotName);
                else if (robot.Garage.HasValue)
                    add(MissionRestrictionType.WARBOT_IN_CONSTRUCTION, g.BotName);
                else if (info.CurrentHp <= 0)
                    add(MissionRestrictionType.DESTROYED_WARBOT, g.BotName);
                else if (busy.Contains(robot))
                    add(MissionRestrictionType.WARBOT_IN_OTHER_MISSION, g.BotName);
            }
            foreach (ImpactInfoDTO i in m.Impacts ?? new List<ImpactInfoDTO>())
            {
                long have;
                a.WarehouseImpacts.TryGetValue(i.ImpactId ?? string.Empty, out have);
                if (i.Amount <= 0 || have < i.Amount || seed.StaticProperties.Impacts.All(d => d.Id != i.ImpactId))
                    add(MissionRestrictionType.NOT_ENOUGH_IMPACTS, i.ImpactId);
            }
            return r;
        }

        // {data: NewMissionDTO bytes} -> MissionStarted {data: CurrentMissionDTO bytes} or StartMissionError {restrictions}.
        // The boosters leave the warehouse for the mission; the battle starts at once.
        private void StartMission(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            NewMissionDTO m = NewMissionDTOTransformer.ToObject(p.GetByteArray("data").Bytes);
            MissionTypeSeed t = seed.MissionTypes.Find(x => x.Id == m.MissionTypeId);
            List<MissionRestriction> restrictions = Restrictions(a, t, m);
            if (restrictions.Count > 0)
            {
                ISFSArray array = new SFSArray();
                foreach (MissionRestriction r in restrictions)
                    array.AddByteArray(Bytes(MissionRestrictionTransformer.ToArray(r)));
                ISFSObject error = new SFSObject();
                error.PutSFSArray("restrictions", array);
                s.Reply("briefing.StartMissionError", error);
                return;
            }
            Battle b = NewBattle(a, t, m);
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("data", Bytes(CurrentMissionDTOTransformer.ToArray(b.Current)));
            s.Reply("briefing.MissionStarted", reply);
            b.Timer = new Timer(_ => { lock (gate) TickBattle(b); }, null, 1000, 1000);
        }

        // b: an arena member's battle, its id given (PvpBattle.cs).
        private Battle NewBattle(Account a, MissionTypeSeed t, NewMissionDTO m, Battle b = null)
        {
            BattleSeed rules = seed.Battle;
            b = b ?? new Battle { Id = Interlocked.Increment(ref nextMissionId) };
            b.Owner = a;
            b.Type = t;
            b.Rules = rules;
            foreach (GlobalBotInfo g in m.BotsToPlay)
            {
                Robot robot = FindRobot(a, g.BotName);
                WarbotInfo info = Info(robot);
                GunModuleInstance gun = null;
                char letter = 'D';
                foreach (char c in FixPoints)
                    if (gun == null && (gun = GetGun(robot.Warbot, c.ToString())) != null)
                        letter = c;
                b.Bots.Add(new Fighter
                {
                    Id = (byte)(b.Bots.Count + 1),
                    X = rules.StartX,
                    Y = rules.StartY + b.Bots.Count * 8,
                    Hp = info.CurrentHp,
                    MaxHp = info.Hp,
                    Damage = info.MaxDamage,
                    Range = info.MaxAttackDistance,
                    Speed = Math.Max(1, info.RoadSpeed * rules.SpeedPerRoadSpeed),
                    Weapon = letter,
                    Robot = robot,
                    Owner = a,
                    Pass = "p" + a.Id
                });
            }
            foreach (NativeSeed n in t.Natives)
                for (int k = 0; k < n.Count; k++)
                    b.Natives.Add(new Fighter
                    {
                        Id = (byte)(b.Natives.Count + 1),
                        X = n.X + k * 6,
                        Y = n.Y - k * 4,
                        Hp = n.Hp,
                        MaxHp = n.Hp,
                        Damage = n.Damage,
                        Range = n.Range,
                        Speed = n.Speed,
                        Native = n
                    });
            foreach (BuildingSeed s in t.Buildings)
                b.Buildings.Add(new Fighter { Id = (byte)(b.Buildings.Count + 1), X = s.X, Y = s.Y, Hp = s.Hp, MaxHp = s.Hp, Building = s });
            foreach (var (seeds, list) in new[] { (t.Drops, b.Drops), (t.PowerUps, b.PowerUps), (t.ResourcePoints, b.ResourcePoints) })
                list.AddRange(seeds.Select((x, k) => new Pickup { Id = (byte)(k + 1), Seed = x }));
            foreach (ImpactInfoDTO i in m.Impacts ?? new List<ImpactInfoDTO>())
            {
                a.WarehouseImpacts[i.ImpactId] -= i.Amount;
                b.Impacts.Add(new BattleImpact { LocalId = (byte)b.Impacts.Count, Seed = seed.StaticProperties.Impacts.Find(d => d.Id == i.ImpactId), Count = i.Amount });
            }
            b.Current = new CurrentMissionDTO
            {
                ServerHost = "127.0.0.1",
                MissionId = b.Id,
                MissionTypeId = t.Id,
                MissionTypeKind = t.Kind,
                MissionLeftTime = t.MaxMissionDuration,
                MissionRate = t.Rate,
                LiveWarbotsCount = b.Bots.Count,
                StartWarbotsCount = b.Bots.Count,
                MissionStartTimestamp = DateTimeExt.ToUnixTime(DateTime.UtcNow),
                MissionDuration = 0
            };
            a.Battles.Add(b);
            a.CurrentMissions.Add(b.Current);
            Log("mission " + b.Id + " (" + t.Id + ") started: " + b.Bots.Count + " robots, " + b.Natives.Count + " natives, " + b.Buildings.Count + " buildings");
            return b;
        }

        // {briefName} -> {impacts: the last boosters taken into a mission}.
        private void GetLastImpactSet(Session s, ISFSObject p)
        {
            Battle last = Hangar(s).Battles.LastOrDefault();
            ISFSArray impacts = new SFSArray();
            if (last != null)
                foreach (BattleImpact i in last.Impacts)
                    impacts.AddByteArray(Bytes(ImpactDTOTransformer.ToArray(new ImpactDTO { Id = i.Seed.Id })));
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("impacts", impacts);
            s.Reply("briefing.LastImpactSet", reply);
        }

        // ---- the battle

        private Battle FindBattle(Session s, long missionId)
        {
            return s.Account.Battles.Find(b => b.Id == missionId);
        }

        // Runs the action on the account's running mission named by {missionId}; ignored for any other.
        private void InBattle(Session s, ISFSObject p, Action<Battle> action)
        {
            Battle b = FindBattle(s, p.GetLong("missionId"));
            if (b != null && !b.Over)
                action(b);
            else
                Log(s + " no running mission " + p.GetLong("missionId"));
        }

        // {missionId} -> MissionState (the first time with the mission type's start window), then a diff each tick; a
        // finished mission -> MissionFinished, an unknown one -> ErrorMissionEnter.
        private void WantToSeeMission(Session s, ISFSObject p)
        {
            Battle b = FindBattle(s, p.GetLong("missionId"));
            if (b == null)
            {
                ISFSObject error = new SFSObject();
                error.PutUtfString("error_type", "MISSION_NOT_FOUND");
                s.Reply("mission.ErrorMissionEnter", error);
                return;
            }
            if (b.Over)
            {
                s.Reply("mission.MissionFinished", null);
                return;
            }
            b.Watcher = s;
            b.MarkersChanged = true;
            b.TasksChanged = true;
            s.Reply("mission.MissionState", State(b));
            if (b.Type.StartWindow != null && !b.StartWindowShown)
            {
                b.StartWindowShown = true;
                ISFSObject window = new SFSObject();
                window.PutUtfString("windowId", b.Type.StartWindow);
                window.PutLong("missionId", b.Id);
                s.Reply("mission.ShowWindow", window);
            }
        }

        private ISFSObject State(Battle b)
        {
            int tiles = b.Rules.MapTiles;
            var map = new EnvMap
            {
                XSize = tiles,
                YSize = tiles,
                TilesMapSizeX = tiles,
                TilesMapSizeY = tiles,
                DesignedObjects = b.Buildings.Select(f => new DesignedObject { ObjectId = f.Building.ObjectId, ShiftX = f.X, ShiftY = f.Y }).ToList(),
                WarbotsCheckPoints = new List<CheckPoint>(),
                Tiles = new List<Tile>()
            };
            ISFSObject o = new SFSObject();
            o.PutLong("tickNumber", b.Tick);
            o.PutByteArray("map", Bytes(EnvMapTransformer.ToArray(map)));
            o.PutUtfString("mapId", "map_" + b.Type.Id);
            o.PutInt("missionTime", b.Type.MaxMissionDuration);
            o.PutByte("region", (byte)b.Type.Region);
            ISFSArray points = new SFSArray();
            foreach (Pickup x in b.ResourcePoints.Where(x => !x.Taken))
                points.AddByteArray(Bytes(ResourcePointObjectTransformer.ToArray(new ResourcePointObject
                {
                    Position = new FloatCoord { X = x.Seed.X, Y = x.Seed.Y },
                    Type = x.Seed.Resource,
                    Capacity = x.Seed.Capacity,
                    LocalId = x.Id
                })));
            o.PutSFSArray("resourcePoints", points);
            o.PutSFSArray("rigs", Rigs(b, b.ResourcePoints.Where(x => x.Taken)));
            ISFSArray buildings = new SFSArray();
            for (int k = 0; k < b.Buildings.Count; k++)
            {
                ISFSObject c = new SFSObject();
                c.PutByte("id", b.Buildings[k].Id);
                c.PutInt("hp", b.Buildings[k].Hp);
                c.PutInt("maxhp", b.Buildings[k].MaxHp);
                c.PutShort("idx", (short)k);
                c.PutUtfString("pass", NativesPass);
                buildings.AddSFSObject(c);
            }
            // An empty "buildings" reads as none at all (ConstructionStateTransformer): it is left out.
            if (buildings.Count > 0)
                o.PutSFSArray("buildings", buildings);
            ISFSArray drops = new SFSArray();
            foreach (Pickup x in b.Drops.Where(x => !x.Taken))
            {
                drops.AddByteArray(Bytes(BonusBoxTransformer.ToArray(new BonusBox
                {
                    Id = x.Id,
                    Type = BonusBoxType.RESOURCES,
                    CreateType = BonusBoxCreateType.MISSION_START_SPAWN,
                    Position = new FloatCoord { X = x.Seed.X, Y = x.Seed.Y },
                    Ore = x.Seed.Ore,
                    Gas = x.Seed.Gas
                })));
                drops.AddSFSObject(new SFSObject());
            }
            o.PutSFSArray("bonusBoxes", drops);
            ISFSArray powerUps = new SFSArray();
            foreach (Pickup x in b.PowerUps.Where(x => !x.Taken))
            {
                ISFSObject u = new SFSObject();
                u.PutUtfString("id", x.Seed.Id);
                u.PutShort("localId", x.Id);
                u.PutFloat("x", x.Seed.X);
                u.PutFloat("y", x.Seed.Y);
                powerUps.AddSFSObject(u);
            }
            o.PutSFSArray("powerups", powerUps);
            o.PutSFSArray("ac", AccountChanges(b));
            ISFSArray bots = new SFSArray();
            foreach (Fighter f in b.AllBots.Where(f => !f.Dead))
            {
                ISFSObject w = new SFSObject();
                w.PutByte("id", f.Id);
                w.PutFloat("x", f.X);
                w.PutFloat("y", f.Y);
                w.PutFloat("ca", f.Angle);
                w.PutFloat("ga", f.Angle);
                w.PutInt("hp", f.Hp);
                w.PutInt("mhp", f.MaxHp);
                w.PutLong("aid", f.Owner.Id);
                w.PutByteArray("struct", Bytes(WarbotTransformer.ToArray(f.Robot.Warbot)));
                w.PutUtfString("pass", f.Pass);
                bots.AddSFSObject(w);
            }
            o.PutSFSArray("bots", bots);
            ISFSArray abos = new SFSArray();
            foreach (Fighter f in b.Natives.Where(f => !f.Dead))
            {
                ISFSObject a = new SFSObject();
                a.PutByte("id", f.Id);
                a.PutFloat("x", f.X);
                a.PutFloat("y", f.Y);
                a.PutFloat("a", f.Angle);
                a.PutInt("hp", f.Hp);
                a.PutInt("mhp", f.MaxHp);
                a.PutByte("r", (byte)f.Native.Race);
                a.PutByte("k", (byte)f.Native.Kind);
                a.PutByte("d", (byte)f.Native.Danger);
                a.PutByte("lp", 0);
                a.PutUtfString("tid", f.Native.TypeId);
                a.PutUtfString("pass", NativesPass);
                abos.AddSFSObject(a);
            }
            o.PutSFSArray("abos", abos);
            ISFSArray impacts = new SFSArray();
            foreach (BattleImpact i in b.Impacts)
            {
                ISFSObject io = new SFSObject();
                io.PutByte("localId", i.LocalId);
                io.PutUtfString("id", i.Seed.Id);
                io.PutShort("timeLeft", (short)i.CooldownLeft);
                io.PutShort("count", (short)i.Count);
                io.PutShort("cooldown", (short)i.Seed.Cooldown);
                io.PutLong("accountId", b.Owner.Id);
                impacts.AddSFSObject(io);
            }
            o.PutSFSArray("impacts", impacts);
            o.PutByteArray("markers", Markers(b));
            return o;
        }

        private static Sfs2X.Util.ByteArray Markers(Battle b)
        {
            var m = new MarkersDTO
            {
                AccountId = b.Owner.Id,
                LandingPoint = new FloatCoord { X = b.Rules.StartX, Y = b.Rules.StartY },
                TargetPoint = b.TargetPoint,
                VisitPoints = b.VisitPoints.Select(v => new FloatCoord { X = v.X, Y = v.Y }).ToList()
            };
            byte[] bytes = new byte[2 + MarkersDTOTransformer.GetArraySize()];
            Serializator.WriteShort(bytes, 1, 0);
            MarkersDTOTransformer.ToArray(m, bytes, 2);
            return new Sfs2X.Util.ByteArray(bytes);
        }

        // The rigs built on captured resource points.
        private static ISFSArray Rigs(Battle b, IEnumerable<Pickup> points)
        {
            ISFSArray rigs = new SFSArray();
            foreach (Pickup x in points)
            {
                ISFSObject r = new SFSObject();
                r.PutByte("id", x.Id);
                r.PutUtfString("rigType", x.Seed.Resource.ToString());
                r.PutFloat("pos.x", x.Seed.X);
                r.PutFloat("pos.y", x.Seed.Y);
                r.PutInt("health", x.RigHp);
                r.PutInt("maxHealth", x.RigMaxHp);
                r.PutBool("buildCompleted", x.RigHp >= x.RigMaxHp);
                r.PutBool("rigOff", false);
                r.PutUtfString("pass", "p" + b.Owner.Id);
                rigs.AddSFSObject(r);
            }
            return rigs;
        }

        // The owner's account changes: the danger types of the enemies left and the one chosen.
        private static ISFSArray AccountChanges(Battle b)
        {
            var changes = new AccountChangesDTO
            {
                AccountId = b.Owner.Id,
                VisibleDangerTypes = new HashSet<DangerType?>(b.Natives.Concat(b.Buildings).Where(e => !e.Dead).Select(e => (DangerType?)Battle.DangerOf(e))),
                SelectedDangerType = b.Danger
            };
            ISFSArray array = new SFSArray();
            array.AddByteArray(Bytes(AccountChangesDTOTransformer.ToArray(changes)));
            return array;
        }

        private void TickBattle(Battle b)
        {
            if (b.Over)
                return;
            bool end = b.Step();
            b.Current.MissionDuration = b.Tick;
            b.Current.MissionLeftTime = Math.Max(0, b.Type.MaxMissionDuration - b.Tick);
            b.Current.LiveWarbotsCount = b.Bots.Count(f => !f.Dead);
            if (b.Watcher != null)
                b.Watcher.Reply("mission.MD", Diff(b));
            b.Shots.Clear();
            b.DiedBots.Clear();
            b.DiedNatives.Clear();
            b.Energy.Clear();
            b.Napalms.Clear();
            b.PickedDrops.Clear();
            b.TakenPowerUps.Clear();
            b.BuiltRigs.Clear();
            b.ResourcePoints.ForEach(x => x.RigNew = false);
            if (end)
                Finish(b);
        }

        // The diff of the tick just run: positions and health of everyone, shots, deaths, boosters, markers.
        public static ISFSObject Diff(Battle b)
        {
            ISFSObject d = new SFSObject();
            d.PutInt("t", b.Tick);
            d.PutLong("mid", b.Id);
            var bots = new List<(byte, byte, float?, int?)>();
            foreach (Fighter f in b.AllBots.Where(f => !f.Dead || b.DiedBots.Contains(f.Id)))
                bots.AddRange(new (byte, byte, float?, int?)[] { (f.Id, 1, f.X, null), (f.Id, 2, f.Y, null), (f.Id, 3, f.Angle, null), (f.Id, 4, f.Angle, null), (f.Id, 5, null, f.Hp) });
            d.PutByteArray("b", Records(bots));
            var abos = new List<(byte, byte, float?, int?)>();
            foreach (Fighter f in b.Natives.Where(f => !f.Dead || b.DiedNatives.Contains(f.Id)))
            {
                abos.AddRange(new (byte, byte, float?, int?)[] { (f.Id, 1, f.X, null), (f.Id, 2, f.Y, null), (f.Id, 3, f.Angle, null), (f.Id, 5, null, f.Hp) });
                abos.Add((f.Id, 14, null, (int)(f.Target != null ? DynamicObjectType.WARBOT : DynamicObjectType.NOTHING)));
                abos.Add((f.Id, 15, null, f.Target != null ? f.Target.Id : 0));
            }
            d.PutByteArray("a", Records(abos));
            var shots = b.Shots.Where(x => x.shooter.Robot != null).ToList();
            byte[] s = new byte[2 + shots.Count * 6];
            Serializator.WriteShort(s, (short)shots.Count, 0);
            for (int k = 0; k < shots.Count; k++)
            {
                s[2 + k * 6] = (byte)DynamicObjectType.WARBOT;
                s[3 + k * 6] = shots[k].shooter.Id;
                s[4 + k * 6] = (byte)(shots[k].target.Robot != null ? DynamicObjectType.WARBOT : shots[k].target.Building != null ? DynamicObjectType.BUILDING : DynamicObjectType.ABORIGINE);
                s[5 + k * 6] = shots[k].target.Id;
                s[6 + k * 6] = (byte)shots[k].shooter.Weapon;
                s[7 + k * 6] = (byte)WeaponDamageKind.КИНЕТИЧЕСКИЙ;
            }
            d.PutByteArray("s", new Sfs2X.Util.ByteArray(s));
            byte[] i = new byte[2 + b.Impacts.Count * 2 * 14];
            Serializator.WriteShort(i, (short)(b.Impacts.Count * 2), 0);
            int at = 2;
            foreach (BattleImpact impact in b.Impacts)
                foreach (var (key, value) in new[] { ((byte)8, impact.Count), ((byte)7, impact.CooldownLeft) })
                {
                    i[at] = impact.LocalId;
                    i[at + 1] = key;
                    Serializator.WriteInteger(i, value, at + 2);
                    Serializator.WriteLong(i, b.Owner.Id, at + 6);
                    at += 14;
                }
            d.PutByteArray("i", new Sfs2X.Util.ByteArray(i));
            if (b.Energy.Count + b.Napalms.Count > 0)
            {
                ISFSArray applied = new SFSArray();
                foreach (var (id, bot) in b.Energy)
                {
                    ISFSObject o = new SFSObject();
                    o.PutUtfString("id", id);
                    o.PutByte("warbotId", bot);
                    applied.AddSFSObject(o);
                }
                foreach (var (id, x, y, radius) in b.Napalms)
                {
                    ISFSObject o = new SFSObject();
                    o.PutUtfString("id", id);
                    o.PutFloat("pos.x", x);
                    o.PutFloat("pos.y", y);
                    o.PutInt("radius", radius);
                    applied.AddSFSObject(o);
                }
                d.PutSFSArray("impacts", applied);
            }
            d.PutByteArray("va" + b.Owner.Id, new Sfs2X.Util.ByteArray(b.Natives.Where(f => !f.Dead).Select(f => f.Id).ToArray()));
            // While an evacuation waits, "wfe" names its account (the client keeps its teleport message open); when it
            // is done, "tb" takes the living robots off the map.
            if (b.EvacuateAt >= 0 && !b.Evacuated)
            {
                ISFSArray waiting = new SFSArray();
                waiting.AddLong(b.Owner.Id);
                d.PutSFSArray("wfe", waiting);
            }
            if (b.Evacuated)
                d.PutByteArray("tb", new Sfs2X.Util.ByteArray(b.Bots.Where(f => !f.Dead).Select(f => f.Id).ToArray()));
            if (b.DiedBots.Count > 0)
                d.PutByteArray("db", new Sfs2X.Util.ByteArray(b.DiedBots.ToArray()));
            if (b.DiedNatives.Count > 0)
                d.PutByteArray("da", new Sfs2X.Util.ByteArray(b.DiedNatives.ToArray()));
            if (b.MarkersChanged)
            {
                d.PutByteArray("markers", Markers(b));
                b.MarkersChanged = false;
            }
            if (b.Buildings.Count > 0)
                d.PutByteArray("bc", Records(b.Buildings.Select(f => (f.Id, (byte)5, (float?)null, (int?)f.Hp)).ToList()));
            if (b.ResourcePoints.Any(x => x.RigNew))
                d.PutSFSArray("rigs", Rigs(b, b.ResourcePoints.Where(x => x.RigNew)));
            if (b.BuiltRigs.Count > 0)
                d.PutByteArray("r", Records(b.BuiltRigs.SelectMany(x => x.RigHp < x.RigMaxHp ? new[] { (x.Id, (byte)5, (float?)null, (int?)x.RigHp) }
                    : new[] { (x.Id, (byte)5, (float?)null, (int?)x.RigHp), (x.Id, (byte)9, (float?)null, (int?)1) }).ToList()));
            if (b.PickedDrops.Count > 0)
            {
                ISFSArray picked = new SFSArray();
                ISFSArray removed = new SFSArray();
                foreach (var (drop, bot) in b.PickedDrops)
                {
                    ISFSObject o = new SFSObject();
                    o.PutInt("boxId", drop.Id);
                    o.PutByte("botId", bot);
                    picked.AddSFSObject(o);
                    removed.AddInt(drop.Id);
                }
                d.PutSFSArray("pb", picked);
                d.PutSFSArray("rb", removed);
            }
            if (b.TakenPowerUps.Count > 0)
            {
                ISFSArray taken = new SFSArray();
                b.TakenPowerUps.ForEach(x => taken.AddShort(x.Id));
                d.PutSFSArray("rpu", taken);
            }
            if (b.TasksChanged)
            {
                d.PutByteArray("tasks", new Sfs2X.Util.ByteArray(b.Type.Tasks.ToArray()));
                d.PutByte("curtask", b.Task);
                b.TasksChanged = false;
            }
            if (b.DangersChanged)
            {
                d.PutSFSArray("ac", AccountChanges(b));
                b.DangersChanged = false;
            }
            return d;
        }

        // Property records {id, key, float or int value} behind a record count.
        private static Sfs2X.Util.ByteArray Records(List<(byte id, byte key, float? f, int? n)> records)
        {
            byte[] bytes = new byte[2 + records.Count * 6];
            Serializator.WriteShort(bytes, (short)records.Count, 0);
            for (int k = 0; k < records.Count; k++)
            {
                bytes[2 + k * 6] = records[k].id;
                bytes[3 + k * 6] = records[k].key;
                if (records[k].f.HasValue)
                    Serializator.WriteFloat(bytes, records[k].f.Value, 4 + k * 6);
                else
                    Serializator.WriteInteger(bytes, records[k].n.Value, 4 + k * 6);
            }
            return new Sfs2X.Util.ByteArray(bytes);
        }

        // The mission's end: its result, the account credited with what was mined and won, the robots' damage kept,
        // the boosters left over back to the warehouse, and MissionFinished to the one watching.
        private void Finish(Battle b)
        {
            b.Timer.Dispose();
            Account a = b.Owner;
            b.Result = b.MakeResult(DateTimeExt.ToUnixTime(DateTime.UtcNow));
            MissionAccountResult r = b.Result.AccountResults.First(x => x.AccountId == a.Id);
            a.Info.GoldCount += r.BonusGold;
            a.Info.SilverCount += r.BonusSilver + r.MinedSilver;
            a.Info.GasCount += r.BonusGas + r.MinedGas;
            a.Info.OreCount += r.BonusOre + r.MinedOre;
            foreach (Fighter f in b.Bots)
                f.Robot.Damage = f.MaxHp - f.Hp;
            if (b.Result.Completed)
            {
                a.Info.PveRating += b.Result.Stars;
                a.Info.Rate += b.Result.Stars;
            }
            if (b.Result.Completed && b.Type.LootBox != null && b.Result.Stars >= b.Type.LootStars)
            {
                b.Loot = NewBox(a, b.Type.LootBox, BonusBoxCreateType.ABORIGINE_DROP);
                a.Boxes.Add(b.Loot);
            }
            foreach (BattleImpact i in b.Impacts)
                a.WarehouseImpacts[i.Seed.Id] = a.WarehouseImpacts.GetValueOrDefault(i.Seed.Id) + i.Count;
            a.CurrentMissions.Remove(b.Current);
            a.FinishedMissions.Add(new FinishedMissionDTO
            {
                MissionId = b.Id,
                MissionTypeId = b.Type.Id,
                MissionRate = b.Type.Rate,
                WarbotsStart = r.StartWarbots,
                WarbotsSurvived = r.FinishedWarbots,
                Completed = b.Result.Completed,
                Duration = b.Tick,
                MaxDuration = b.Type.MaxMissionDuration,
                StartTimestamp = b.Result.StartTimestamp,
                FinishedTimestamp = b.Result.FinishTimestamp
            });
            Log("mission " + b.Id + " finished at tick " + b.Tick + ": " + (b.Result.Completed ? "completed" : "failed") + ", "
                + b.Kills + " kills, " + b.Result.Stars + " stars, ore +" + (r.BonusOre + r.MinedOre) + ", gas +" + (r.BonusGas + r.MinedGas)
                + (b.Loot != null ? ", a box to transit storage" : ""));
            if (b.Watcher != null)
                b.Watcher.Reply("mission.MissionFinished", null);
            b.Watcher = null;
        }

        // {missionId} -> {missionResult: MissionResult bytes, boxes: [{accountId, boxes: [the box won, its content]}]}.
        private void GetMissionResult(Session s, ISFSObject p)
        {
            Battle b = FindBattle(s, p.GetLong("missionId"));
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("missionResult", Bytes(MissionResultTransformer.ToArray(b == null ? null : b.Result)));
            ISFSObject mine = new SFSObject();
            mine.PutLong("accountId", s.Account.Id);
            ISFSArray loot = new SFSArray();
            if (b != null && b.Loot != null)
                AddBox(loot, b.Loot);
            mine.PutSFSArray("boxes", loot);
            ISFSArray boxes = new SFSArray();
            boxes.AddSFSObject(mine);
            reply.PutSFSArray("boxes", boxes);
            s.Reply("mission.MissionResult", reply);
        }

        public static Box NewBox(Account a, BoxSeed b, BonusBoxCreateType created)
        {
            return new Box
            {
                Info = new BonusBox { Id = ++a.NextInstance, Type = b.Type, CreateType = created, Position = new FloatCoord(), Locked = b.Locked, UnlockCost = b.UnlockCost, Gas = b.Gas, Ore = b.Ore, Gold = b.Gold },
                Modules = b.Modules.Select(a.NewModule).ToList(),
                Impacts = new Dictionary<string, long>(b.Impacts)
            };
        }

        // A box as the client reads it (WarehouseService.GetBoxes): its bytes, then {modules, impacts}.
        private static void AddBox(ISFSArray boxes, Box b)
        {
            boxes.AddByteArray(Bytes(BonusBoxTransformer.ToArray(b.Info)));
            ISFSObject content = new SFSObject();
            content.PutSFSArray("modules", ModuleEntries(b.Modules));
            ISFSArray bi = new SFSArray();
            foreach (var i in b.Impacts)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("id", i.Key);
                o.PutLong("count", i.Value);
                bi.AddSFSObject(o);
            }
            content.PutSFSArray("impacts", bi);
            boxes.AddSFSObject(content);
        }

        // {pos.x, pos.y}: a point inside the map goes to the end of the robots' route.
        private void AddVisitPoint(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                float x = p.GetFloat("pos.x"), y = p.GetFloat("pos.y");
                if (!b.Inside(x, y))
                    return;
                b.VisitPoints.Add(new FloatCoord { X = x, Y = y });
                b.MarkersChanged = true;
            });
        }

        private void RemoveVisitPoint(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                int index = p.GetInt("index");
                if (index >= 0 && index < b.VisitPoints.Count)
                    b.VisitPoints.RemoveAt(index);
                b.MarkersChanged = true;
            });
        }

        private void SetOperationalPosition(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                float x = p.GetFloat("pos.x"), y = p.GetFloat("pos.y");
                bool ok = b.Inside(x, y);
                if (ok)
                {
                    b.TargetPoint = new FloatCoord { X = x, Y = y };
                    b.MarkersChanged = true;
                }
                s.Reply("mission.OperationalPositionResponse", Ok(ok));
            });
        }

        // A booster of the mission by its local id, with some left and cooled down.
        private static BattleImpact ReadyImpact(Battle b, byte localId, ImpactType type)
        {
            BattleImpact i = b.Impacts.Find(x => x.LocalId == localId);
            return i != null && i.Seed.Type == type && i.Count > 0 && i.CooldownLeft == 0 ? i : null;
        }

        private static void Use(BattleImpact i)
        {
            i.Count--;
            i.Used++;
            i.CooldownLeft = i.Seed.Cooldown;
        }

        // {warbotId, impactId}: the energy cartridge restores its points of the robot's health.
        private void ImpactEnergyCartridge(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                BattleImpact i = ReadyImpact(b, p.GetByte("impactId"), ImpactType.ENERGY_CARTRIDGE);
                Fighter bot = b.Bots.Find(f => f.Id == p.GetByte("warbotId") && !f.Dead);
                if (i == null || bot == null)
                    return;
                Use(i);
                bot.Hp = Math.Min(bot.MaxHp, bot.Hp + i.Seed.Points);
                b.Energy.Add((i.Seed.Id, bot.Id));
            });
        }

        // {impactId} -> {radius, localId}: the client then aims.
        private void ImpactNapalmPrepare(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                BattleImpact i = ReadyImpact(b, p.GetByte("impactId"), ImpactType.NAPALM);
                if (i == null)
                    return;
                ISFSObject reply = new SFSObject();
                reply.PutInt("radius", i.Seed.Radius);
                reply.PutByte("localId", i.LocalId);
                s.Reply("mission.ImpactNapalmResponse", reply);
            });
        }

        // {impactId, pos.x, pos.y}: the napalm's damage to every native within its radius.
        private void ImpactNapalm(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                BattleImpact i = ReadyImpact(b, p.GetByte("impactId"), ImpactType.NAPALM);
                float x = p.GetFloat("pos.x"), y = p.GetFloat("pos.y");
                if (i == null)
                    return;
                Use(i);
                foreach (Fighter n in b.Natives.Where(n => !n.Dead && n.Distance(x, y) <= i.Seed.Radius))
                    b.Hit(n, i.Seed.Damage, true);
                b.Napalms.Add((i.Seed.Id, x, y, i.Seed.Radius));
            });
        }

        // {missionId, task}: one of the mission's tasks becomes the robots' current one (sent back as "curtask").
        private void TaskChange(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                byte task = p.GetByte("task");
                if (!b.Type.Tasks.Contains(task))
                    return;
                b.Task = task;
                b.TasksChanged = true;
                Log(s + " task " + task);
            });
        }

        // {missionId, dangerType}: the robots shoot enemies of that danger type first (sent back in "ac").
        private void SetDangerType(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                b.Danger = (DangerType)p.GetByte("dangerType");
                b.DangersChanged = true;
                Log(s + " danger type " + b.Danger);
            });
        }

        // {missionId, shape: [{botName, dx, dy}]}: each robot named takes the cell (dx, dy) around the robots' middle,
        // FormationCell units a cell in the server's axis, and keeps it around each visit point reached.
        private void SetBotsShape(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                ISFSArray shape = p.GetSFSArray("shape");
                for (int k = 0; k < shape.Count; k++)
                {
                    ISFSObject cell = shape.GetSFSObject(k);
                    b.Shape[cell.GetUtfString("botName")] = new FloatCoord { X = cell.GetFloat("dx") * b.Rules.FormationCell, Y = cell.GetFloat("dy") * b.Rules.FormationCell };
                }
                List<Fighter> bots = b.Bots.Where(f => !f.Dead).ToList();
                if (bots.Count > 0)
                    b.Anchor = new FloatCoord { X = bots.Average(f => f.X), Y = bots.Average(f => f.Y) };
                b.Task = Battle.Hold;
                b.TasksChanged = true;
                Log(s + " formation " + string.Join(", ", b.Shape.Select(x => x.Key + " (" + x.Value.X + ", " + x.Value.Y + ")")));
                s.Reply("mission.BotsShapeDone", null);
            });
        }

        private void AwacsStateChange(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                b.Awacs = (byte)(1 - b.Awacs);
                ISFSObject reply = new SFSObject();
                reply.PutByte("state", b.Awacs);
                reply.PutLong("accountId", s.Account.Id);
                s.Reply("mission.AwacsState", reply);
            });
        }

        // {missionId} -> {time}: the robots leave after that many seconds, which ends the mission.
        private void Evacuation(Session s, ISFSObject p)
        {
            InBattle(s, p, b =>
            {
                b.EvacuateAt = b.Tick + b.Rules.EvacuationTime;
                ISFSObject reply = new SFSObject();
                reply.PutInt("time", b.Rules.EvacuationTime);
                s.Reply("mission.EvacuationInfo", reply);
            });
        }
    }
}
