// Stand-in for the game server: an accepted arena battle (pvp.accept) run as a mission of every member. Each member
// has a Battle of its own (its robots, route, boosters, watcher and result) and the members share one timer; a
// robot's enemies are the robots of the other teams (a team per player, two teams in TEAM_FIGHT_2X2 and MOBA).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        public PvPSeed PvP { get; set; } = new PvPSeed();
    }

    public class PvPSeed
    {
        // Seconds.
        public int MissionDuration { get; set; } = 120;
        // Rating points a win gives and a loss takes.
        public long RatePerWin { get; set; } = 25;
    }

    // One member's part of an arena battle.
    public class PvpBattle : Battle
    {
        public PvPBattleMode Mode;
        public int Team;
        public List<PvpBattle> Sides;
        public long DamageToBots;
        public HashSet<MissionWarbotKillResult> WarbotKills = new HashSet<MissionWarbotKillResult>();
        public MissionFinishKind FinishKind;
        public long RateDiff;

        public override IEnumerable<Fighter> AllBots
        {
            get { return Sides.SelectMany(s => s.Bots); }
        }

        // Robots still fighting: alive and not evacuated.
        public IEnumerable<Fighter> Fighting
        {
            get { return Evacuated ? Enumerable.Empty<Fighter>() : Bots.Where(b => !b.Dead); }
        }

        private MissionAccountResult AccountResult()
        {
            return new MissionAccountResult
            {
                AccountId = Owner.Id,
                NickName = Owner.Info.NickName,
                AvatarId = Owner.Info.AvatarId,
                Rate = (int)Owner.Info.PvpRating,
                KillCount = Kills,
                TotalDamage = DamageToBots,
                TotalToBotsDamage = DamageToBots,
                PvpFinishKind = FinishKind,
                PvpRateDiff = RateDiff,
                RatePointsChange = RateDiff,
                StartWarbots = Bots.Count,
                FinishedWarbots = Bots.Count(b => !b.Dead),
                DiedWarbots = Bots.Count(b => b.Dead),
                DestroyedWarbots = Kills,
                DiedBots = new HashSet<String50>(Bots.Where(b => b.Dead).Select(b => new String50 { Value = b.Robot.Warbot.Name })),
                WarbotKills = WarbotKills,
                AborigineKills = new HashSet<MissionAborigineKillResult>(),
                LeftImpacts = new HashSet<MissionUsedImpactResult>(Impacts.Select(i => new MissionUsedImpactResult { ImpactId = i.Seed.Id, LeftCount = i.Count, UsedCount = i.Used })),
                ArtifactIds = new HashSet<String50>(),
                Modules = new List<String50>(),
                Impacts = new HashSet<ImpactInfoDTO>(),
                Schemes = new HashSet<String50>()
            };
        }

        // Completed when this member's team won; the results of every member.
        public override MissionResult MakeResult(long now)
        {
            return new MissionResult
            {
                MissionId = Id,
                OwnerAccountId = Owner.Id,
                PvpMode = Mode,
                MissionTypeId = Type.Id,
                MissionTypeInfo = GameServer.MissionTypeDto(Type),
                MissionDuration = Tick,
                Completed = FinishKind == MissionFinishKind.WIN,
                AccountResults = new HashSet<MissionAccountResult>(Sides.Select(s => s.AccountResult())),
                StartTimestamp = Current.MissionStartTimestamp,
                FinishTimestamp = now
            };
        }
    }

    public partial class GameServer
    {
        private static int TeamsFor(PvPBattleMode mode, int players)
        {
            return mode == PvPBattleMode.TEAM_FIGHT_2X2 || mode == PvPBattleMode.MOBA ? 2 : players;
        }

        private MissionTypeSeed PvPType(PvPBattleMode mode)
        {
            return new MissionTypeSeed { Id = "PVP_" + mode, Kind = MissionTypeKind.PVP, MaxMissionDuration = seed.PvP.MissionDuration, Rate = 1, Tasks = new List<byte>() };
        }

        // The members' battles, each with the robots and boosters of its search, the teams placed around the map's
        // middle; the shared timer starts at once.
        private void StartArena(long missionId, PvPBattleMode mode, List<Session> members, Dictionary<Session, NewPvPDTO> searches)
        {
            MissionTypeSeed type = PvPType(mode);
            int teams = TeamsFor(mode, members.Count);
            var sides = new List<PvpBattle>();
            for (int k = 0; k < members.Count; k++)
            {
                Account a = Hangar(members[k]);
                NewPvPDTO search = searches[members[k]];
                var impacts = (search.Impacts ?? new List<ImpactInfoDTO>()).Where(i => i.Amount > 0
                    && a.WarehouseImpacts.GetValueOrDefault(i.ImpactId ?? string.Empty) >= i.Amount
                    && seed.StaticProperties.Impacts.Any(d => d.Id == i.ImpactId)).ToList();
                var side = new PvpBattle { Id = missionId, Mode = mode, Team = k * teams / members.Count, Sides = sides };
                NewBattle(a, type, new NewMissionDTO { MissionTypeId = type.Id, BotsToPlay = search.BotsToPlay, Impacts = impacts }, side);
                side.Rules = JsonSerializer.Deserialize<BattleSeed>(JsonSerializer.Serialize(seed.Battle));
                double angle = Math.PI + 2 * Math.PI * side.Team / teams;
                float r = side.Size / 2 - side.Rules.StartX;
                side.Rules.StartX = side.Size / 2 + r * (float)Math.Cos(angle) + 10 * (k - side.Team * members.Count / teams);
                side.Rules.StartY = side.Size / 2 + r * (float)Math.Sin(angle);
                foreach (Fighter f in side.Bots)
                {
                    f.X += side.Rules.StartX - seed.Battle.StartX;
                    f.Y += side.Rules.StartY - seed.Battle.StartY;
                    f.Pass = "pvp" + missionId + "t" + side.Team;
                }
                sides.Add(side);
            }
            byte id = 0;
            foreach (Fighter f in sides.SelectMany(s => s.Bots))
                f.Id = ++id;
            var timer = new Timer(_ => { lock (gate) TickArena(sides); }, null, 1000, 1000);
            foreach (PvpBattle side in sides)
                side.Timer = timer;
        }

        // One second: every robot follows its member's route, or with none closes in on the nearest enemy; every robot
        // in range shoots the nearest enemy. The battle ends when one team or none is left, or when time is up.
        private void TickArena(List<PvpBattle> sides)
        {
            if (sides[0].Over)
                return;
            var shots = new List<(Fighter shooter, Fighter target)>();
            var died = new List<byte>();
            foreach (PvpBattle side in sides)
            {
                side.Tick++;
                foreach (BattleImpact i in side.Impacts)
                    i.CooldownLeft = Math.Max(0, i.CooldownLeft - 1);
                if (side.EvacuateAt >= 0 && side.Tick >= side.EvacuateAt)
                    side.Evacuated = true;
            }
            List<Fighter> fighting = sides.SelectMany(s => s.Fighting).ToList();
            foreach (PvpBattle side in sides)
            {
                List<Fighter> bots = side.Fighting.ToList();
                for (int k = 0; k < bots.Count; k++)
                {
                    Fighter enemy = fighting.Where(e => e.Pass != bots[k].Pass).OrderBy(e => e.Distance(bots[k].X, bots[k].Y)).FirstOrDefault();
                    if (side.VisitPoints.Count > 0)
                    {
                        FloatCoord p = side.VisitPoints[0];
                        if (bots[k].MoveToward(p.X, p.Y + k * 8, bots[k].Speed))
                        {
                            side.VisitPoints.RemoveAt(0);
                            side.MarkersChanged = true;
                        }
                    }
                    else if (enemy != null && enemy.Distance(bots[k].X, bots[k].Y) > bots[k].Range * 0.8f)
                        bots[k].MoveToward(enemy.X, enemy.Y, bots[k].Speed);
                }
            }
            foreach (Fighter shooter in fighting)
            {
                Fighter target = fighting.Where(e => e.Pass != shooter.Pass).OrderBy(e => e.Distance(shooter.X, shooter.Y)).FirstOrDefault();
                shooter.Target = target != null && target.Distance(shooter.X, shooter.Y) <= shooter.Range ? target : null;
                if (shooter.Target != null && shooter.Damage > 0)
                    shots.Add((shooter, shooter.Target));
            }
            foreach (var (shooter, target) in shots)
            {
                if (target.Dead)
                    continue;
                PvpBattle by = sides.Find(s => s.Bots.Contains(shooter));
                int damage = Math.Min(target.Hp, shooter.Damage);
                target.Hp -= damage;
                by.DamageToBots += damage;
                if (!target.Dead)
                    continue;
                died.Add(target.Id);
                by.Kills++;
                by.WarbotKills.Add(new MissionWarbotKillResult { OwnerAccountId = target.Owner.Id, WarbotName = target.Robot.Warbot.Name });
            }
            int teamsLeft = sides.Where(s => s.Fighting.Any()).Select(s => s.Team).Distinct().Count();
            bool end = teamsLeft <= 1 || sides[0].Tick >= sides[0].Type.MaxMissionDuration;
            foreach (PvpBattle side in sides)
            {
                side.Shots.AddRange(shots);
                side.DiedBots.AddRange(died);
                side.Current.MissionDuration = side.Tick;
                side.Current.MissionLeftTime = Math.Max(0, side.Type.MaxMissionDuration - side.Tick);
                side.Current.LiveWarbotsCount = side.Bots.Count(f => !f.Dead);
                if (side.Watcher != null)
                    side.Watcher.Reply("mission.MD", Diff(side));
                side.Shots.Clear();
                side.DiedBots.Clear();
                side.Energy.Clear();
                side.Napalms.Clear();
            }
            if (!end)
                return;
            // A team still fighting when the others are gone wins; at time up, or with no one left, it is a draw.
            int? winner = teamsLeft == 1 ? sides.First(s => s.Fighting.Any()).Team : (int?)null;
            foreach (PvpBattle side in sides)
            {
                WarbotAccountDTO info = side.Owner.Info;
                side.FinishKind = winner == null ? MissionFinishKind.DRAW : side.Team == winner ? MissionFinishKind.WIN : MissionFinishKind.LOSE;
                side.RateDiff = side.FinishKind == MissionFinishKind.WIN ? seed.PvP.RatePerWin
                    : side.FinishKind == MissionFinishKind.LOSE ? -Math.Min(seed.PvP.RatePerWin, info.PvpRating) : 0;
                info.PvpRating += side.RateDiff;
                info.PvpBattleWins += side.FinishKind == MissionFinishKind.WIN ? 1 : 0;
                info.PvpBattleLosses += side.FinishKind == MissionFinishKind.LOSE ? 1 : 0;
                info.PvpBattleDraw += side.FinishKind == MissionFinishKind.DRAW ? 1 : 0;
            }
            foreach (PvpBattle side in sides)
                Finish(side);
        }
    }
}
