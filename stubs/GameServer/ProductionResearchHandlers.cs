// Stand-in for the game server: the schemes an account may produce, its researches with their timers, and the
// handlers of production.*, research.* and other.GetAllModulesInfo, with their section of the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // The research tree, production costs and the schemes a new account starts with.
        public ResearchSeed Research { get; set; } = new ResearchSeed();
    }

    public class ResearchSeed
    {
        // Per tier (Tier_1 first): researched grades of that tier that open the next one (null: open).
        public List<int?> GradesToOpenNextTier { get; set; } = new List<int?>();
        // The nine grades every gun and mine has (GRADE_1_1 .. GRADE_3_3), in order.
        public List<GradeSeed> WeaponGrades { get; set; } = new List<GradeSeed>();
        public List<ResearchModuleSeed> Modules { get; set; } = new List<ResearchModuleSeed>();
        public List<SchemeSeed> Impacts { get; set; } = new List<SchemeSeed>();
    }

    public class SchemeSeed
    {
        public string Id { get; set; }
        // Producible from the start.
        public bool Producible { get; set; }
        public ProduceCost ProduceCost { get; set; } = new ProduceCost();
    }

    // A module of staticProperties.modules: its grades (guns and mines take WeaponGrades when none are given)
    // and the grades of other modules it depends on. An armor module is researched through the grade of its
    // first dependency; a gun or mine through its own grades.
    public class ResearchModuleSeed : SchemeSeed
    {
        public List<GradeSeed> Grades { get; set; }
        public List<DependenceSeed> Dependencies { get; set; } = new List<DependenceSeed>();
    }

    public class GradeSeed
    {
        [JsonConverter(typeof(JsonStringEnumConverter))] public GradeEnum Id { get; set; }
        // Seconds.
        public float Time { get; set; }
        public int Gas { get; set; }
        public int Ore { get; set; }
        public int Gold { get; set; }
        // Researched from the start.
        public bool Researched { get; set; }
        // Changes of the module's stats that the grade brings, in per cent.
        public float? Dispersion { get; set; }
        public float? MaxAttackDistance { get; set; }
        public float? RateOfFire { get; set; }
    }

    public class DependenceSeed
    {
        public string ModuleId { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public GradeEnum Grade { get; set; }
    }

    // One grade of one module as an account researches it.
    public class GradeProgress
    {
        public GradeState State;
        public DateTime? Started;
        public long ProcessedMs;
        public bool Paid;
    }

    public partial class Account
    {
        // Filled from seed.json "research" on the account's first production or research request (GameServer.Research).
        public Dictionary<(string, GradeEnum), GradeProgress> Grades;
        public HashSet<string> Producible;
    }

    public partial class GameServer
    {
        private static readonly string[] ResearchLists = { "Guns", "Bodies", "Hands", "Scanners", "Chasis" };

        private Dictionary<string, Handler> ProductionResearchHandlers()
        {
            var h = new Dictionary<string, Handler>
            {
                { "production.GetSchemesCount", Player(GetSchemesCount) },
                { "production.GetResearchedBodies", Player((s, p) => s.Reply("production.ResearchedBodies", Schemes(s, m => m.ModuleType == ModuleType.BODY))) },
                { "production.GetResearchedScanners", Player((s, p) => s.Reply("production.ResearchedScanners", Schemes(s, m => m.ModuleType == ModuleType.SCANNER))) },
                { "production.GetResearchedHands", Player((s, p) => s.Reply("production.ResearchedHands", Schemes(s, m => m.ModuleType == ModuleType.HAND))) },
                { "production.GetResearchedChasis", Player((s, p) => s.Reply("production.ResearchedChasis", Schemes(s, m => m.ModuleType == ModuleType.CHASIS && (byte)ChasisTypeOf(m.Id) == p.GetByte("type")))) },
                { "production.GetResearchedGuns", Player((s, p) => s.Reply("production.ResearchedGuns", Schemes(s, m => IsWeapon(m) && (byte)m.GunType == p.GetByte("type")))) },
                { "production.GetResearchedScheme", Player(GetResearchedScheme) },
                { "production.GetProductionableImpacts", Player(GetProductionableImpacts) },
                { "production.ProduceModules", Player(ProduceModules) },
                { "production.ProduceImpacts", Player(ProduceImpacts) },
                { "research.StartResearchModule", Player(StartResearch) },
                { "research.PauseResearchModule", Player(PauseResearch) },
                // Sent with no reply expected: the timers are advanced on every request anyway.
                { "research.ProcessResearches", Player((s, p) => Research(s)) },
                { "research.GetTotalResearchInfo", Player((s, p) => s.Reply("research.TotalResearchInfo", TotalResearchInfo(s, new SFSObject()))) },
                { "research.GetAllExternalModules", Player(GetAllExternalModules) },
                { "other.GetAllModulesInfo", Player(GetAllModulesInfo) },
            };
            foreach (string list in ResearchLists)
            {
                string name = list;
                h.Add("research.GetAll" + name, Player((s, p) =>
                {
                    ISFSObject reply = new SFSObject();
                    reply.PutSFSArray("set", ResearchList(s, name));
                    s.Reply("research.All" + name, reply);
                }));
            }
            return h;
        }

        private static bool IsWeapon(ModuleSeed m)
        {
            return m.ModuleType == ModuleType.GUN || m.ModuleType == ModuleType.MINE;
        }

        private ResearchModuleSeed ResearchOf(string moduleId)
        {
            return seed.Research.Modules.Find(m => m.Id == moduleId);
        }

        private List<GradeSeed> GradesOf(ResearchModuleSeed r)
        {
            return r.Grades ?? (IsWeapon(Static(r.Id)) ? seed.Research.WeaponGrades : new List<GradeSeed>());
        }

        // The account's research state, seeded on first use, with the timers advanced to now: a grade whose
        // time is up is researched, and the schemes it opens become producible.
        private Account Research(Session s)
        {
            Account a = s.Account;
            if (a.Grades == null)
            {
                a.Grades = new Dictionary<(string, GradeEnum), GradeProgress>();
                a.Producible = new HashSet<string>(seed.Research.Modules.Concat<SchemeSeed>(seed.Research.Impacts).Where(m => m.Producible).Select(m => m.Id));
                foreach (ResearchModuleSeed r in seed.Research.Modules)
                    foreach (GradeSeed g in GradesOf(r))
                        a.Grades[(r.Id, g.Id)] = new GradeProgress { State = g.Researched ? GradeState.RESEARCHED : GradeState.AVAILABLE, Paid = g.Researched };
            }
            DateTime now = DateTime.UtcNow;
            foreach (var pair in a.Grades.Where(g => g.Value.State == GradeState.RESEARCHING).ToList())
            {
                GradeProgress g = pair.Value;
                if (g.ProcessedMs + (now - g.Started.Value).TotalMilliseconds >= GradeSeedOf(pair.Key).Time * 1000)
                {
                    g.State = GradeState.RESEARCHED;
                    g.Started = null;
                    Researched(a, pair.Key.Item1, pair.Key.Item2);
                }
            }
            return a;
        }

        private GradeSeed GradeSeedOf((string, GradeEnum) key)
        {
            return GradesOf(ResearchOf(key.Item1)).Find(g => g.Id == key.Item2);
        }

        // A finished grade makes a gun or mine producible, every armor module researched through it, and every
        // gun or mine whose dependencies are all researched now.
        private void Researched(Account a, string moduleId, GradeEnum grade)
        {
            if (IsWeapon(Static(moduleId)))
                a.Producible.Add(moduleId);
            foreach (ResearchModuleSeed r in seed.Research.Modules)
            {
                bool opened = IsWeapon(Static(r.Id))
                    ? r.Dependencies.Any(d => d.ModuleId == moduleId && d.Grade == grade) && r.Dependencies.All(d => IsResearched(a, d.ModuleId, d.Grade))
                    : r.Dependencies.Count > 0 && r.Dependencies[0].ModuleId == moduleId && r.Dependencies[0].Grade == grade;
                if (opened)
                    a.Producible.Add(r.Id);
            }
        }

        private bool IsResearched(Account a, string moduleId, GradeEnum grade)
        {
            GradeProgress g;
            return a.Grades.TryGetValue((moduleId, grade), out g) && g.State == GradeState.RESEARCHED;
        }

        // The first grade of a row needs the module's dependencies (other than itself) researched; any other
        // grade the one before it.
        private bool IsAvailable(Account a, string moduleId, GradeEnum grade)
        {
            if (grade == GradeEnum.GRADE_1_1 || grade == GradeEnum.GRADE_2_1 || grade == GradeEnum.GRADE_3_1)
                return ResearchOf(moduleId).Dependencies.All(d => (d.ModuleId == moduleId && d.Grade == grade) || IsResearched(a, d.ModuleId, d.Grade));
            return IsResearched(a, moduleId, grade - 1);
        }

        // ---- research.

        private ModuleInfoDTO ModuleInfo(Account a, ResearchModuleSeed r)
        {
            var info = new ModuleInfoDTO
            {
                ModuleId = r.Id,
                ProductionReady = a.Producible.Contains(r.Id),
                Grades = new HashSet<Grade>(),
                ModuleDependencies = new HashSet<ModuleDependence>(r.Dependencies.Select(d => new ModuleDependence { ModuleId = d.ModuleId, Grade = d.Grade })),
                GradesResearchInfo = new HashSet<GradeResearchInfo>()
            };
            foreach (GradeSeed g in GradesOf(r))
            {
                Func<float?, NewValue> change = v => v.HasValue ? new NewValue { Mode = NewValueMode.RELATIVE, Value = v } : null;
                info.Grades.Add(new Grade
                {
                    Id = g.Id, ResearchTime = g.Time * 1000, CostGas = g.Gas, CostOre = g.Ore, CostGold = g.Gold,
                    Dispersion = change(g.Dispersion), MaxAttackDistance = change(g.MaxAttackDistance), RateOfFire = change(g.RateOfFire)
                });
                GradeProgress p = a.Grades[(r.Id, g.Id)];
                GradeState state = p.State == GradeState.AVAILABLE && !IsAvailable(a, r.Id, g.Id) ? GradeState.UNAVAILABLE : p.State;
                info.GradesResearchInfo.Add(new GradeResearchInfo
                {
                    GradeId = g.Id,
                    State = state,
                    ResearchStartTimestamp = p.Started.HasValue ? DateTimeExt.ToUnixTime(p.Started.Value) : (long?)null,
                    ResearchProcessedTime = p.ProcessedMs
                });
            }
            return info;
        }

        private static bool InList(ModuleSeed m, string list)
        {
            switch (list)
            {
                case "Guns": return IsWeapon(m);
                case "Bodies": return m.ModuleType == ModuleType.BODY;
                case "Hands": return m.ModuleType == ModuleType.HAND;
                case "Scanners": return m.ModuleType == ModuleType.SCANNER;
                default: return m.ModuleType == ModuleType.CHASIS;
            }
        }

        private ISFSArray ResearchList(Session s, string list)
        {
            Account a = Research(s);
            ISFSArray set = new SFSArray();
            foreach (ResearchModuleSeed r in seed.Research.Modules.Where(r => InList(Static(r.Id), list)))
                set.AddByteArray(Bytes(ModuleInfoDTOTransformer.ToArray(ModuleInfo(a, r))));
            return set;
        }

        // Adds {totalReseachInfo: TotalResearchInfoDTO bytes} to the reply: per tier the modules of each kind,
        // those producible, and the researched grades.
        private ISFSObject TotalResearchInfo(Session s, ISFSObject reply)
        {
            Account a = Research(s);
            int tiers = Enum.GetValues<TierEnum>().Length;
            var total = new TotalResearchInfoDTO { TiersInfo = new TierResearchInfoDTO[tiers] };
            for (int t = 0; t < tiers; t++)
            {
                List<ModuleSeed> ms = seed.Research.Modules.Select(r => Static(r.Id)).Where(m => (int)m.Tier == t).ToList();
                Func<Func<ModuleSeed, bool>, bool, int> count = (kind, producible) => ms.Count(m => kind(m) && (!producible || a.Producible.Contains(m.Id)));
                Func<ModuleSeed, bool> chasis = m => m.ModuleType == ModuleType.CHASIS, body = m => m.ModuleType == ModuleType.BODY,
                    scanner = m => m.ModuleType == ModuleType.SCANNER, hand = m => m.ModuleType == ModuleType.HAND,
                    gun = m => m.ModuleType == ModuleType.GUN, mine = m => m.ModuleType == ModuleType.MINE;
                total.TiersInfo[t] = new TierResearchInfoDTO
                {
                    TotalChasises = count(chasis, false), ResearchedChasises = count(chasis, true),
                    TotalBodies = count(body, false), ResearchedBodies = count(body, true),
                    TotalScanners = count(scanner, false), ResearchedScanners = count(scanner, true),
                    TotalHands = count(hand, false), ResearchedHands = count(hand, true),
                    TotalGuns = count(gun, false), ResearchedGuns = count(gun, true),
                    TotalMineModules = count(mine, false), ResearchedMineModules = count(mine, true),
                    GradesToOpenNextTier = t < seed.Research.GradesToOpenNextTier.Count ? seed.Research.GradesToOpenNextTier[t] : null,
                    ResearchedGrades = a.Grades.Count(g => g.Value.State == GradeState.RESEARCHED && (int)Static(g.Key.Item1).Tier == t)
                };
            }
            reply.PutByteArray("totalReseachInfo", Bytes(TotalResearchInfoDTOTransformer.ToArray(total)));
            return reply;
        }

        // {} -> {guns, bodies, chasises, hands, scaners, totalReseachInfo}.
        private void GetAllExternalModules(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("guns", ResearchList(s, "Guns"));
            reply.PutSFSArray("bodies", ResearchList(s, "Bodies"));
            reply.PutSFSArray("chasises", ResearchList(s, "Chasis"));
            reply.PutSFSArray("hands", ResearchList(s, "Hands"));
            reply.PutSFSArray("scaners", ResearchList(s, "Scanners"));
            s.Reply("research.AllExternalModules", TotalResearchInfo(s, reply));
        }

        private static ISFSObject ResearchError(string type)
        {
            ISFSObject e = new SFSObject();
            e.PutUtfString("error_type", type);
            return e;
        }

        // One research of armor and one of weapons at a time. The grade's cost is taken on its first start.
        private void StartResearch(Session s, ISFSObject p)
        {
            Account a = Research(s);
            string moduleId = p.GetUtfString("moduleId");
            GradeEnum grade = (GradeEnum)p.GetByte("gradeId");
            GradeProgress g;
            string error = null;
            if (moduleId == null || !a.Grades.TryGetValue((moduleId, grade), out g))
                error = "unknown_grade";
            else if (g.State == GradeState.RESEARCHED)
                error = "already_researched";
            else if (g.State == GradeState.RESEARCHING)
                error = "already_researching";
            else if (!IsAvailable(a, moduleId, grade))
                error = "not_available";
            else if (a.Grades.Any(o => o.Value.State == GradeState.RESEARCHING && IsWeapon(Static(o.Key.Item1)) == IsWeapon(Static(moduleId))))
                error = "research_in_progress";
            else
            {
                GradeSeed cost = GradeSeedOf((moduleId, grade));
                if (!g.Paid && a.Info.OreCount < cost.Ore)
                    error = "not_enough_ore";
                else if (!g.Paid && a.Info.GasCount < cost.Gas)
                    error = "not_enough_gas";
                else if (!g.Paid && a.Info.GoldCount < cost.Gold)
                    error = "not_enough_gold";
                else
                {
                    if (!g.Paid)
                    {
                        a.Info.OreCount -= cost.Ore;
                        a.Info.GasCount -= cost.Gas;
                        a.Info.GoldCount -= cost.Gold;
                        g.Paid = true;
                    }
                    g.State = GradeState.RESEARCHING;
                    g.Started = DateTime.UtcNow;
                }
            }
            if (error != null)
                s.Reply("research.StartResearchModuleError", ResearchError(error));
            else
                s.Reply("research.StartedResearchModule", new SFSObject());
        }

        // The time researched so far is kept for the next start.
        private void PauseResearch(Session s, ISFSObject p)
        {
            Account a = Research(s);
            GradeProgress g;
            string moduleId = p.GetUtfString("moduleId");
            if (moduleId == null || !a.Grades.TryGetValue((moduleId, (GradeEnum)p.GetByte("gradeId")), out g) || g.State != GradeState.RESEARCHING)
            {
                s.Reply("research.PauseResearchModuleError", ResearchError("not_researching"));
                return;
            }
            g.ProcessedMs += (long)(DateTime.UtcNow - g.Started.Value).TotalMilliseconds;
            g.Started = null;
            g.State = GradeState.AVAILABLE;
            s.Reply("research.PausedResearchModule", new SFSObject());
        }

        // ---- modules as DTOs (stats of staticProperties, cost of the research section).

        private ProduceCost CostOf(string id)
        {
            SchemeSeed r = (SchemeSeed)ResearchOf(id) ?? seed.Research.Impacts.Find(i => i.Id == id);
            ProduceCost c = r == null ? new ProduceCost() : r.ProduceCost;
            return new ProduceCost { Gas = c.Gas, Ore = c.Ore, Silver = c.Silver, Gold = c.Gold };
        }

        private byte[] ModuleDTOBytes(ModuleSeed m)
        {
            ProduceCost cost = CostOf(m.Id);
            switch (m.ModuleType)
            {
                case ModuleType.CHASIS:
                    return ChasisModuleDTOTransformer.ToArray(new ChasisModuleDTO { Id = m.Id, InitHitPoints = m.InitHitPoints, Weight = m.Weight, AttackResistence = m.AttackResistence, ProduceCost = cost, BodyRotateSpeed = m.BodyRotateSpeed, RoadSpeed = m.RoadSpeed, LoadLimit = m.LoadLimit, Type = ChasisTypeOf(m.Id), Tier = m.Tier });
                case ModuleType.BODY:
                    return BodyModuleDTOTransformer.ToArray(new BodyModuleDTO { Id = m.Id, InitHitPoints = m.InitHitPoints, Weight = m.Weight, AttackResistence = m.AttackResistence, ProduceCost = cost, BodyRotateSpeed = m.BodyRotateSpeed, Tier = m.Tier });
                case ModuleType.HAND:
                    return HandModuleDTOTransformer.ToArray(new HandModuleDTO { Id = m.Id, InitHitPoints = m.InitHitPoints, Weight = m.Weight, AttackResistence = m.AttackResistence, ProduceCost = cost, Tier = m.Tier });
                case ModuleType.SCANNER:
                    return ScannerModuleDTOTransformer.ToArray(new ScannerModuleDTO { Id = m.Id, InitHitPoints = m.InitHitPoints, Weight = m.Weight, AttackResistence = m.AttackResistence, ProduceCost = cost, ViewRange = m.ViewRange, Tier = m.Tier });
                default:
                    return GunModuleDTOTransformer.ToArray(new GunModuleDTO { Id = m.Id, InitHitPoints = m.InitHitPoints, Weight = m.Weight, AttackResistence = m.AttackResistence, ProduceCost = cost, Traverse = m.Traverse, RateOfFire = m.RateOfFire, MaxDamage = m.MaxDamage, Dispersion = m.Dispersion, MaxAttackDistance = m.MaxAttackDistance, MinAttackDistance = m.MinAttackDistance, Type = m.GunType, Tier = m.Tier });
            }
        }

        // {} -> {scanners, bodies, chasises, hands, guns}: every module of the research tree as its DTO.
        private void GetAllModulesInfo(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            foreach (var (key, list) in new[] { ("scanners", "Scanners"), ("bodies", "Bodies"), ("chasises", "Chasis"), ("hands", "Hands"), ("guns", "Guns") })
            {
                ISFSArray set = new SFSArray();
                foreach (ResearchModuleSeed r in seed.Research.Modules.Where(r => InList(Static(r.Id), list)))
                    set.AddByteArray(Bytes(ModuleDTOBytes(Static(r.Id))));
                reply.PutSFSArray(key, set);
            }
            s.Reply("other.ModulesInfo", reply);
        }

        // ---- production.

        private List<ModuleSeed> ProducibleModules(Session s)
        {
            Account a = Research(s);
            return seed.Research.Modules.Where(r => a.Producible.Contains(r.Id)).Select(r => Static(r.Id)).ToList();
        }

        // {set: array of *ModuleDTO bytes} of the producible modules of one kind.
        private ISFSObject Schemes(Session s, Func<ModuleSeed, bool> kind)
        {
            ISFSArray set = new SFSArray();
            foreach (ModuleSeed m in ProducibleModules(s).Where(kind))
                set.AddByteArray(Bytes(ModuleDTOBytes(m)));
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("set", set);
            return reply;
        }

        private void GetSchemesCount(Session s, ISFSObject p)
        {
            List<ModuleSeed> ms = ProducibleModules(s);
            var count = new ModulesCount
            {
                InternalModulesCount = ms.Count(m => m.ModuleType == ModuleType.SHIELD),
                ChasisCount = ms.Count(m => m.ModuleType == ModuleType.CHASIS),
                ChasisTypeModulesCount = new HashSet<ChasisTypeModulesCount>(ms.Where(m => m.ModuleType == ModuleType.CHASIS)
                    .GroupBy(m => ChasisTypeOf(m.Id)).Select(g => new ChasisTypeModulesCount { Type = g.Key, Count = g.Count() })),
                BodiesCount = ms.Count(m => m.ModuleType == ModuleType.BODY),
                HandsCount = ms.Count(m => m.ModuleType == ModuleType.HAND),
                ScannersCount = ms.Count(m => m.ModuleType == ModuleType.SCANNER),
                GunsCount = ms.Count(IsWeapon),
                GunTypeModulesCount = new HashSet<GunTypeModulesCount>(ms.Where(IsWeapon).GroupBy(m => m.GunType)
                    .Select(g => new GunTypeModulesCount { Type = g.Key, Count = g.Count() })),
                ImpactsCount = seed.Research.Impacts.Count(i => s.Account.Producible.Contains(i.Id)),
                ArtifactsCount = 0
            };
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("count", Bytes(ModulesCountTransformer.ToArray(count)));
            s.Reply("production.SchemesCount", reply);
        }

        // {moduleId} -> {moduleType: byte, data: *ModuleDTO bytes} of a producible module.
        private void GetResearchedScheme(Session s, ISFSObject p)
        {
            ModuleSeed m = ProducibleModules(s).Find(x => x.Id == p.GetUtfString("moduleId"));
            if (m == null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("request", "production.GetResearchedScheme");
                e.PutUtfString("error", "not_researched");
                s.Reply("server.Error", e);
                return;
            }
            ISFSObject reply = new SFSObject();
            reply.PutByte("moduleType", (byte)(m.ModuleType == ModuleType.MINE ? ModuleType.GUN : m.ModuleType));
            reply.PutByteArray("data", Bytes(ModuleDTOBytes(m)));
            s.Reply("production.ResearchedScheme", reply);
        }

        // {} -> {impacts: [{class, data}]} of the producible impacts, their descriptions with the production cost.
        private void GetProductionableImpacts(Session s, ISFSObject p)
        {
            Account a = Research(s);
            ISFSArray impacts = new SFSArray();
            foreach (ImpactSeed i in seed.StaticProperties.Impacts.Where(i => a.Producible.Contains(i.Id)))
            {
                ISFSObject o = new SFSObject();
                if (i.Type == ImpactType.NAPALM)
                {
                    o.PutUtfString("class", "Napalm");
                    o.PutByteArray("data", Bytes(NapalmTransformer.ToArray(Describe(new Napalm { Radius = i.Radius, Damage = i.Damage, ProduceCost = CostOf(i.Id) }, i))));
                }
                else
                {
                    o.PutUtfString("class", "EnergyCartridge");
                    o.PutByteArray("data", Bytes(EnergyCartridgeTransformer.ToArray(Describe(new EnergyCartridge { Points = i.Points, ProduceCost = CostOf(i.Id) }, i))));
                }
                impacts.AddSFSObject(o);
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("impacts", impacts);
            s.Reply("production.ProductionableImpacts", reply);
        }

        // Takes count times the cost from the account, or gives the error; null when it was taken.
        private string Pay(Account a, string id, int count)
        {
            if (!a.Producible.Contains(id ?? string.Empty))
                return "not_researched";
            if (count <= 0)
                return "wrong_count";
            ProduceCost c = CostOf(id);
            if (a.Info.GasCount < (long)c.Gas * count || a.Info.OreCount < (long)c.Ore * count
                || a.Info.SilverCount < (long)c.Silver * count || a.Info.GoldCount < (long)c.Gold * count)
                return "not_enough_resources";
            a.Info.GasCount -= (long)c.Gas * count;
            a.Info.OreCount -= (long)c.Ore * count;
            a.Info.SilverCount -= (long)c.Silver * count;
            a.Info.GoldCount -= (long)c.Gold * count;
            return null;
        }

        // {moduleId, count} -> {producedCount}; the modules go to the warehouse (GameServer.Hangar's list).
        private void ProduceModules(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            Research(s);
            string id = p.GetUtfString("moduleId");
            int count = p.GetInt("count");
            string error = a.Warehouse.Count + Math.Max(count, 0) > a.WarehouseCells ? "no_free_space" : Pay(a, id, count);
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error", error);
                s.Reply("production.ProduceModulesError", e);
                return;
            }
            for (int i = 0; i < count; i++)
                a.Warehouse.Add(a.NewModule(id));
            ISFSObject reply = new SFSObject();
            reply.PutInt("producedCount", count);
            s.Reply("production.ModulesProduced", reply);
        }

        // {impactId, count}: the impacts go to the warehouse's impacts.
        private void ProduceImpacts(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            Research(s);
            string id = p.GetUtfString("impactId");
            int count = p.GetInt("count");
            string error = Pay(a, id, count);
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error", error);
                s.Reply("production.ProduceImpactsError", e);
                return;
            }
            long have;
            a.WarehouseImpacts.TryGetValue(id, out have);
            a.WarehouseImpacts[id] = have + count;
            s.Reply("production.ProduceImpactsDone", new SFSObject());
        }
    }
}
