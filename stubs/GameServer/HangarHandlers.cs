// Stand-in for the game server: the robots, warehouse and transit storage of an account and the handlers of
// hangar.*, maintenance.*, warehouse.*, ts.* and store.BuyProduct "bot_expand" (the forms the client's services send and
// read: src/HangarService.cs, src/MaintenanceService.cs, src/WarehouseService.cs, src/TransitStorageService.cs).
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
        // A new account's robots, slots, garages, warehouse and transit storage, and the price rules.
        public HangarSeed Hangar { get; set; } = new HangarSeed();
    }

    public class HangarSeed
    {
        public int WarbotSlots { get; set; } = 2;
        public int Garages { get; set; } = 1;
        public long WarehouseCells { get; set; } = 50;
        public int MaxNameLength { get; set; } = 20;
        public List<RobotSeed> Warbots { get; set; } = new List<RobotSeed>();
        // Module ids (staticProperties.modules) of the warehouse and of the transit storage.
        public List<string> Warehouse { get; set; } = new List<string>();
        public Dictionary<string, long> Impacts { get; set; } = new Dictionary<string, long>();
        public List<string> Artifacts { get; set; } = new List<string>();
        public List<string> Transit { get; set; } = new List<string>();
        public Dictionary<string, long> TransitImpacts { get; set; } = new Dictionary<string, long>();
        public List<BoxSeed> Boxes { get; set; } = new List<BoxSeed>();
        // Chassis module id -> ChasisType name (a chassis not named here is wheeled).
        public Dictionary<string, string> ChasisTypes { get; set; } = new Dictionary<string, string>();
        // Sell price (credits) and recycle yield per point of a module's rate; repair prices per missing hit point.
        public long SellPerRate { get; set; } = 20;
        public long RecycleOrePerRate { get; set; } = 6;
        public long RecycleGasPerRate { get; set; } = 4;
        public long RepairNanoPerHp { get; set; } = 1;
        public long RepairResourcesPerNano { get; set; } = 2;
        public long RepairNanoPerGold { get; set; } = 20;
    }

    // A robot: its name (null: the account's nickname and "-1"), module ids by place, guns by fix point letter.
    public class RobotSeed
    {
        public string Name { get; set; }
        public string Chasis { get; set; }
        public string Body { get; set; }
        public string LeftHand { get; set; }
        public string RightHand { get; set; }
        public string Scanner { get; set; }
        public Dictionary<string, string> Guns { get; set; } = new Dictionary<string, string>();
        public List<string> InternalModules { get; set; } = new List<string>();
        // Hit points lost in battle.
        public int Damage { get; set; }
    }

    public class BoxSeed
    {
        [JsonConverter(typeof(JsonStringEnumConverter))] public BonusBoxType Type { get; set; }
        public bool Locked { get; set; }
        public long UnlockCost { get; set; }
        public long Gas { get; set; }
        public long Ore { get; set; }
        public long Gold { get; set; }
        public List<string> Modules { get; set; } = new List<string>();
        public Dictionary<string, long> Impacts { get; set; } = new Dictionary<string, long>();
    }

    public class StoredModule
    {
        public string Id;
        public string ModuleId;
    }

    public class Robot
    {
        public Warbot Warbot;
        public int Damage;
        public int? Garage;
    }

    public class Box
    {
        public BonusBox Info;
        public List<StoredModule> Modules;
        public Dictionary<string, long> Impacts;
    }

    public partial class Account
    {
        // Filled from seed.json "hangar" on the account's first hangar, warehouse or storage request (GameServer.Hangar).
        public List<Robot> Robots;
        public int WarbotSlots;
        public long WarehouseCells;
        public List<StoredModule> Warehouse;
        public Dictionary<string, long> WarehouseImpacts;
        public List<string> Artifacts;
        public List<StoredModule> Transit;
        public Dictionary<string, long> TransitImpacts;
        public List<Box> Boxes;
        public int NextInstance;

        public StoredModule NewModule(string moduleId)
        {
            return new StoredModule { Id = "m" + Id + "_" + (++NextInstance), ModuleId = moduleId };
        }
    }

    public partial class GameServer
    {
        private const string FixPoints = "OMKHFD";

        private Dictionary<string, Handler> HangarHandlers()
        {
            var h = new Dictionary<string, Handler>
            {
                { "hangar.GetHangarInfo", Player(GetHangarInfo) },
                { "hangar.GetMyWarbots", Player((s, p) => s.Reply("hangar.MyWarbots", WarbotArray("info", Hangar(s).Robots, false))) },
                { "hangar.GetMyWarbotsInfo", Player((s, p) => s.Reply("hangar.MyWarbotsInfo", WarbotArray("info", Hangar(s).Robots, true))) },
                { "hangar.GetMyEmptyWarbotSlotsCount", Player((s, p) => s.Reply("hangar.MyEmptyWarbotSlotsCount", IntReply("count", Hangar(s).WarbotSlots - Hangar(s).Robots.Count))) },
                { "hangar.GetWarbot", Player(GetWarbot) },
                { "hangar.GetWarbotInfo", Player(GetWarbotInfo) },
                { "hangar.CreateWarbot", Player(CreateWarbot) },
                { "hangar.RenameWarbot", Player(RenameWarbot) },
                { "maintenance.StartMaintenance", Player(StartMaintenance) },
                { "maintenance.FinishMaintenance", Player(FinishMaintenance) },
                { "maintenance.InstallModule", Player(InstallModule) },
                { "maintenance.UninstallModule", Player(UninstallModule) },
                { "maintenance.InstallGun", Player(InstallGun) },
                { "maintenance.UninstallGun", Player(UninstallGun) },
                { "maintenance.InstallInternalModule", Player(InstallInternalModule) },
                { "maintenance.UninstallInternalModule", Player(UninstallInternalModule) },
                { "maintenance.TurnTeleport", Player(TurnTeleport) },
                { "maintenance.GetInternalModule", Player(GetInternalModule) },
                { "maintenance.GetRepairCost", Player(GetRepairCost) },
                { "maintenance.RepairBot", Player(RepairBot) },
                { "warehouse.GetAvailableImpacts", Player(GetAvailableImpacts) },
                { "warehouse.GetArtifacts", Player(GetArtifacts) },
                { "warehouse.GetInfo", Player(GetWarehouseInfo) },
                { "warehouse.GetModulePrice", Player((s, p) => SellOrPrice(s, p, false)) },
                { "warehouse.SellModule", Player((s, p) => SellOrPrice(s, p, true)) },
                { "warehouse.GetResourcesAfterRecycle", Player((s, p) => Recycle(s, p, false)) },
                { "warehouse.RecycleModule", Player((s, p) => Recycle(s, p, true)) },
                { "warehouse.GetModulesCount", Player((s, p) => s.Reply("warehouse.ModulesCount", ModulesCountReply(Hangar(s).Warehouse, Hangar(s).WarehouseImpacts.Count(i => i.Value > 0), Hangar(s).Artifacts.Count))) },
                { "maintenance.GetModulesCount", Player((s, p) => s.Reply("maintenance.ModulesCount", ModulesCountReply(GarageModules(Hangar(s), p), 0, 0))) },
                { "ts.GetAllItems", Player(GetAllItems) },
                { "ts.MoveItemToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveItemToWarehouse", null)) },
                { "ts.MoveItemsToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveItemsToWarehouse", null)) },
                { "ts.MoveAllItemsToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveAllItemsToWarehouse", null)) },
                { "ts.MoveItemFromBonusBoxToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveItemFromBonusBoxToWarehouse", p.GetInt("bonusBoxIndex"))) },
                { "ts.MoveItemsFromBonusBoxToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveItemsFromBonusBoxToWarehouse", p.GetInt("bonusBoxIndex"))) },
                { "ts.MoveAllItemsFromBonusBoxToWarehouse", Player((s, p) => MoveToWarehouse(s, p, "ts.MoveAllItemsFromBonusBoxToWarehouse", p.GetInt("bonusBoxIndex"))) },
                { "ts.RemoveItemFromBonusBox", Player(RemoveItemFromBonusBox) },
                { "ts.UnlockPremiumBox", Player(UnlockPremiumBox) },
                { "store.BuyProduct", Player(BuyProduct) },
            };
            // The warehouse lists, and the garage lists: what the robot in the request's garage carries.
            foreach (string list in new[] { "Bodies", "Chasis", "Guns", "Hands", "Scanners", "InternalModules" })
            {
                string name = list;
                h.Add("warehouse.Get" + name, Player((s, p) => s.Reply("warehouse." + name, ModuleList(Hangar(s).Warehouse, name, p))));
                h.Add("maintenance.Get" + name, Player((s, p) => s.Reply("maintenance." + name, ModuleList(GarageModules(Hangar(s), p), name, p))));
            }
            return h;
        }

        // The account's hangar, seeded on first use.
        private Account Hangar(Session s)
        {
            Account a = s.Account;
            if (a.Robots != null)
                return a;
            HangarSeed h = seed.Hangar;
            a.WarbotSlots = h.WarbotSlots;
            a.WarehouseCells = h.WarehouseCells;
            a.Warehouse = h.Warehouse.Select(a.NewModule).ToList();
            a.WarehouseImpacts = new Dictionary<string, long>(h.Impacts);
            a.Artifacts = new List<string>(h.Artifacts);
            a.Transit = h.Transit.Select(a.NewModule).ToList();
            a.TransitImpacts = new Dictionary<string, long>(h.TransitImpacts);
            a.Boxes = h.Boxes.Select(b => NewBox(a, b, BonusBoxCreateType.DAILY_BONUS)).ToList();
            a.Robots = new List<Robot>();
            foreach (RobotSeed r in h.Warbots)
            {
                var robot = new Robot { Warbot = new Warbot { Name = r.Name ?? a.Info.NickName + "-1", InternalModulesInfo = new List<InternalModuleInstanceInfoDTO>() }, Damage = r.Damage };
                var parts = new[] { (TargetModule.Chasis, r.Chasis), (TargetModule.Body, r.Body), (TargetModule.LeftHand, r.LeftHand), (TargetModule.RightHand, r.RightHand), (TargetModule.Scanner, r.Scanner) };
                foreach (var (target, id) in parts)
                    if (id != null)
                        SetPart(robot.Warbot, target, a.NewModule(id));
                foreach (var g in r.Guns)
                    SetGun(robot.Warbot, g.Key, a.NewModule(g.Value));
                foreach (string id in r.InternalModules)
                    robot.Warbot.InternalModulesInfo.Add(InternalInfo(a.NewModule(id)));
                a.Robots.Add(robot);
            }
            return a;
        }

        private ModuleSeed Static(string moduleId)
        {
            return seed.StaticProperties.Modules.Find(m => m.Id == moduleId) ?? new ModuleSeed { Id = moduleId };
        }

        private Robot FindRobot(Account a, string name)
        {
            return a.Robots.Find(r => r.Warbot.Name == name);
        }

        // ---- module instances, as the Model classes carry them

        private ChasisType ChasisTypeOf(string moduleId)
        {
            string name;
            ChasisType t;
            return seed.Hangar.ChasisTypes.TryGetValue(moduleId, out name) && Enum.TryParse(name, out t) ? t : ChasisType.КОЛЕСНЫЕ;
        }

        private object Instance(StoredModule sm)
        {
            ModuleSeed m = Static(sm.ModuleId);
            switch (m.ModuleType)
            {
                case ModuleType.CHASIS:
                    return new ChasisModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, HealthPoints = m.InitHitPoints, LoadLimit = m.LoadLimit, RoadSpeed = m.RoadSpeed, Tier = m.Tier, Type = ChasisTypeOf(sm.ModuleId), AttackResistence = m.AttackResistence, Weight = m.Weight };
                case ModuleType.BODY:
                    return new BodyModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, BodyRotateSpeed = m.BodyRotateSpeed, GeneratePower = m.GeneratorPower, Weight = m.Weight, Tier = m.Tier, AttackResistence = m.AttackResistence, TeleportPower = m.TeleportPower, MaxInternalModulesCount = m.MaxInternalModulesCount, HealthPoints = m.InitHitPoints };
                case ModuleType.HAND:
                    int n = Math.Clamp(m.FixPositions, 1, 3);
                    return new HandModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, Weight = m.Weight, Tier = m.Tier, AttackResistence = m.AttackResistence, LeftFixPositions = "KOM".Substring(0, n), RightFixPositions = "DHF".Substring(0, n), HealthPoints = m.InitHitPoints };
                case ModuleType.SCANNER:
                    return new ScannerModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, Weight = m.Weight, ViewRange = m.ViewRange, Tier = m.Tier, AttackResistence = m.AttackResistence, HealthPoints = m.InitHitPoints };
                case ModuleType.SHIELD:
                    return new ShieldModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, HealthPoints = m.Absorb, Active = true, Power = m.PowerConsumption };
                default:
                    return new GunModuleInstance { Id = sm.Id, ModuleId = sm.ModuleId, Weight = m.Weight, MinAttackDistance = m.MinAttackDistance, MaxAttackDistance = m.MaxAttackDistance, MaxDamage = m.MaxDamage, Tier = m.Tier, Type = m.GunType, AttackResistence = m.AttackResistence, Dispersion = m.Dispersion, RateOfFire = m.RateOfFire, Traverse = m.Traverse, RepairSpeed = (int)m.RepairSpeed, HealthPoints = m.InitHitPoints };
            }
        }

        private static byte[] InstanceBytes(object o)
        {
            switch (o)
            {
                case ChasisModuleInstance c: return ChasisModuleInstanceTransformer.ToArray(c);
                case BodyModuleInstance b: return BodyModuleInstanceTransformer.ToArray(b);
                case HandModuleInstance h: return HandModuleInstanceTransformer.ToArray(h);
                case ScannerModuleInstance sc: return ScannerModuleInstanceTransformer.ToArray(sc);
                case ShieldModuleInstance sh: return ShieldModuleInstanceTransformer.ToArray(sh);
                default: return GunModuleInstanceTransformer.ToArray((GunModuleInstance)o);
            }
        }

        private InternalModuleInstanceInfoDTO InternalInfo(StoredModule sm)
        {
            return new InternalModuleInstanceInfoDTO { ModuleId = sm.ModuleId, InstanceId = sm.Id, Power = Static(sm.ModuleId).PowerConsumption, Active = true, Clazz = "ShieldModuleInstance" };
        }

        // The module kind a target takes.
        private static ModuleType KindOf(TargetModule target)
        {
            switch (target)
            {
                case TargetModule.Chasis: return ModuleType.CHASIS;
                case TargetModule.Body: return ModuleType.BODY;
                case TargetModule.Scanner: return ModuleType.SCANNER;
                case TargetModule.InternalModule: return ModuleType.SHIELD;
                case TargetModule.Guns: return ModuleType.GUN;
                default: return ModuleType.HAND;
            }
        }

        // The part at a target as a stored module, or null.
        private static StoredModule GetPart(Warbot w, TargetModule target)
        {
            switch (target)
            {
                case TargetModule.Chasis: return w.ChasisModuleInstance == null ? null : new StoredModule { Id = w.ChasisModuleInstance.Id, ModuleId = w.ChasisModuleInstance.ModuleId };
                case TargetModule.Body: return w.BodyModuleInstance == null ? null : new StoredModule { Id = w.BodyModuleInstance.Id, ModuleId = w.BodyModuleInstance.ModuleId };
                case TargetModule.Scanner: return w.ScannerModuleInstance == null ? null : new StoredModule { Id = w.ScannerModuleInstance.Id, ModuleId = w.ScannerModuleInstance.ModuleId };
                case TargetModule.LeftHand: return w.LeftHandModuleInstance == null ? null : new StoredModule { Id = w.LeftHandModuleInstance.Id, ModuleId = w.LeftHandModuleInstance.ModuleId };
                case TargetModule.RightHand:
                case TargetModule.Hands: return w.RightHandModuleInstance == null ? null : new StoredModule { Id = w.RightHandModuleInstance.Id, ModuleId = w.RightHandModuleInstance.ModuleId };
                default: return null;
            }
        }

        // Puts a module (or null) at a target; a hand's place takes the hand's side.
        private void SetPart(Warbot w, TargetModule target, StoredModule sm)
        {
            object o = sm == null ? null : Instance(sm);
            switch (target)
            {
                case TargetModule.Chasis: w.ChasisModuleInstance = (ChasisModuleInstance)o; break;
                case TargetModule.Body:
                    bool teleport = w.BodyModuleInstance != null && w.BodyModuleInstance.TeleportActivated;
                    w.BodyModuleInstance = (BodyModuleInstance)o;
                    if (w.BodyModuleInstance != null)
                        w.BodyModuleInstance.TeleportActivated = teleport;
                    break;
                case TargetModule.Scanner: w.ScannerModuleInstance = (ScannerModuleInstance)o; break;
                case TargetModule.LeftHand: w.LeftHandModuleInstance = (HandModuleInstance)o; break;
                default: w.RightHandModuleInstance = (HandModuleInstance)o; break;
            }
        }

        private static System.Reflection.FieldInfo GunField(string fixPoint)
        {
            return fixPoint == null || fixPoint.Length != 1 ? null : typeof(Warbot).GetField("Gun" + fixPoint.ToUpperInvariant());
        }

        private static GunModuleInstance GetGun(Warbot w, string fixPoint)
        {
            return (GunModuleInstance)GunField(fixPoint)?.GetValue(w);
        }

        private void SetGun(Warbot w, string fixPoint, StoredModule sm)
        {
            GunField(fixPoint).SetValue(w, sm == null ? null : Instance(sm));
        }

        // The fix points the robot's hands offer.
        private static string FreePoints(Warbot w)
        {
            return (w.LeftHandModuleInstance != null ? w.LeftHandModuleInstance.LeftFixPositions : "")
                + (w.RightHandModuleInstance != null ? w.RightHandModuleInstance.RightFixPositions : "");
        }

        private static IEnumerable<GunModuleInstance> Guns(Warbot w)
        {
            return typeof(Warbot).GetFields().Where(f => f.FieldType == typeof(GunModuleInstance))
                .Select(f => (GunModuleInstance)f.GetValue(w)).Where(g => g != null);
        }

        // ---- robot state

        private WarbotInfo Info(Robot r)
        {
            Warbot w = r.Warbot;
            var parts = new List<string>();
            foreach (TargetModule t in new[] { TargetModule.Chasis, TargetModule.Body, TargetModule.LeftHand, TargetModule.RightHand, TargetModule.Scanner })
            {
                StoredModule sm = GetPart(w, t);
                if (sm != null)
                    parts.Add(sm.ModuleId);
            }
            List<ModuleSeed> guns = Guns(w).Select(g => Static(g.ModuleId)).ToList();
            List<ModuleSeed> all = parts.Select(Static).Concat(guns).ToList();
            List<ModuleSeed> internals = (w.InternalModulesInfo ?? new List<InternalModuleInstanceInfoDTO>()).Select(i => Static(i.ModuleId)).ToList();
            ModuleSeed chasis = w.ChasisModuleInstance == null ? null : Static(w.ChasisModuleInstance.ModuleId);
            ModuleSeed body = w.BodyModuleInstance == null ? null : Static(w.BodyModuleInstance.ModuleId);
            int hp = all.Sum(m => m.InitHitPoints);
            var resist = new AttackResistence();
            foreach (ModuleSeed m in all)
                foreach (var f in typeof(AttackResistence).GetFields())
                    f.SetValue(resist, (int)f.GetValue(resist) + (int)f.GetValue(m.AttackResistence));
            return new WarbotInfo
            {
                Name = w.Name,
                Status = r.Garage.HasValue ? WarbotStatus.UNDER_CONSTRUCTION : WarbotStatus.READY,
                GarageIndex = r.Garage,
                Hp = hp,
                CurrentHp = Math.Max(0, hp - r.Damage),
                Shield = internals.Sum(m => m.Absorb),
                CurrentShield = internals.Sum(m => m.Absorb),
                RoadSpeed = chasis == null ? 0 : chasis.RoadSpeed,
                BodyRotateSpeed = body == null ? 0 : body.BodyRotateSpeed,
                MaxDamage = guns.Sum(m => m.MaxDamage),
                MaxAttackDistance = guns.Count == 0 ? 0 : guns.Max(m => m.MaxAttackDistance),
                MinAttackDistance = guns.Count == 0 ? 0 : guns.Min(m => m.MinAttackDistance),
                FirmwareVersion = "1",
                ViewRange = w.ScannerModuleInstance == null ? 0 : w.ScannerModuleInstance.ViewRange,
                Weight = all.Sum(m => m.Weight),
                LoadLimit = chasis == null ? 0 : chasis.LoadLimit,
                GeneratorPower = body == null ? 0 : body.GeneratorPower,
                UsedPower = internals.Sum(m => m.PowerConsumption),
                TeleportActivated = w.BodyModuleInstance != null && w.BodyModuleInstance.TeleportActivated,
                MaxTargetsCount = 1,
                TotalAttackResistence = resist
            };
        }

        private ISFSObject WarbotArray(string key, List<Robot> robots, bool info)
        {
            ISFSArray array = new SFSArray();
            foreach (Robot r in robots)
                array.AddByteArray(info ? Bytes(WarbotInfoTransformer.ToArray(Info(r))) : Bytes(WarbotTransformer.ToArray(r.Warbot)));
            ISFSObject o = new SFSObject();
            o.PutSFSArray(key, array);
            return o;
        }

        private static ISFSObject IntReply(string key, int value)
        {
            ISFSObject o = new SFSObject();
            o.PutInt(key, value);
            return o;
        }

        private static ISFSObject NameReply(string name)
        {
            ISFSObject o = new SFSObject();
            o.PutUtfString("warbotName", name);
            return o;
        }

        // W = {warbot, info}.
        private ISFSObject RobotReply(Robot r)
        {
            ISFSObject o = new SFSObject();
            o.PutByteArray("warbot", Bytes(WarbotTransformer.ToArray(r.Warbot)));
            o.PutByteArray("info", Bytes(WarbotInfoTransformer.ToArray(Info(r))));
            return o;
        }

        // ---- hangar.

        // {} -> {slots, warbots, warbotsInfo}.
        private void GetHangarInfo(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            ISFSObject reply = WarbotArray("warbots", a.Robots, false);
            reply.PutSFSArray("warbotsInfo", WarbotArray("i", a.Robots, true).GetSFSArray("i"));
            reply.PutInt("slots", a.WarbotSlots);
            s.Reply("hangar.HangarInfo", reply);
        }

        private void GetWarbot(Session s, ISFSObject p)
        {
            Robot r = FindRobot(Hangar(s), p.GetUtfString("warbotName"));
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("warbot", Bytes(WarbotTransformer.ToArray(r == null ? null : r.Warbot)));
            s.Reply("hangar.Warbot", reply);
        }

        private void GetWarbotInfo(Session s, ISFSObject p)
        {
            Robot r = FindRobot(Hangar(s), p.GetUtfString("warbotName"));
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("info", Bytes(WarbotInfoTransformer.ToArray(r == null ? null : Info(r))));
            s.Reply("hangar.WarbotInfo", reply);
        }

        // A robot name: not blank, not too long, none of "#$@", not another robot's of the account.
        private string NameError(Account a, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return "EMPTY_NAME";
            if (name.Length > seed.Hangar.MaxNameLength || name.IndexOfAny("#$@".ToCharArray()) >= 0)
                return "INVALID_NAME";
            return FindRobot(a, name) != null ? "NAME_EXISTS" : null;
        }

        // {warbotName} -> WarbotCreated {warbotName} (an empty robot in a free slot) or CreateWarbotError {type}.
        private void CreateWarbot(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            string name = p.GetUtfString("warbotName");
            string error = NameError(a, name) ?? (a.Robots.Count >= a.WarbotSlots ? "NO_EMPTY_SLOTS" : null);
            if (error != null)
            {
                s.Reply("hangar.CreateWarbotError", Error(error));
                return;
            }
            a.Robots.Add(new Robot { Warbot = new Warbot { Name = name, InternalModulesInfo = new List<InternalModuleInstanceInfoDTO>() } });
            s.Reply("hangar.WarbotCreated", NameReply(name));
        }

        // {oldName, newName} -> WarbotRenamed {warbotName: the new name} or RenameWarbotError {type}.
        private void RenameWarbot(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            Robot r = FindRobot(a, p.GetUtfString("oldName"));
            string name = p.GetUtfString("newName");
            string error = r == null ? "NO_WARBOT" : NameError(a, name);
            if (error != null)
            {
                s.Reply("hangar.RenameWarbotError", Error(error));
                return;
            }
            r.Warbot.Name = name;
            s.Reply("hangar.WarbotRenamed", NameReply(name));
        }

        // ---- maintenance.

        // {warbotName} -> {garageIndex}: the robot's garage, or the first free one.
        private void StartMaintenance(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            Robot r = FindRobot(a, p.GetUtfString("warbotName"));
            if (r == null)
            {
                s.Reply("maintenance.StartMaintenanceError", Error("NO_WARBOT"));
                return;
            }
            if (!r.Garage.HasValue)
            {
                int free = Enumerable.Range(0, seed.Hangar.Garages).FirstOrDefault(g => !a.Robots.Any(o => o.Garage == g), -1);
                if (free < 0)
                {
                    s.Reply("maintenance.StartMaintenanceError", Error("no_empty_garages"));
                    return;
                }
                r.Garage = free;
            }
            s.Reply("maintenance.MaintenanceStarted", IntReply("garageIndex", r.Garage.Value));
        }

        // Runs a change on the robot in the request's garage: the change gives an error type or null; the reply is W.
        private void InGarage(Session s, ISFSObject p, string done, string fail, Func<Account, Robot, string> change)
        {
            Account a = Hangar(s);
            int garage = p.GetInt("garageIndex");
            Robot r = a.Robots.Find(o => o.Garage == garage);
            string error = r == null ? "NO_WARBOT_IN_GARAGE" : change(a, r);
            if (error != null)
                s.Reply(fail, Error(error));
            else
                s.Reply(done, RobotReply(r));
        }

        // A robot leaves its garage when it has a chassis and a body.
        private void FinishMaintenance(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.MaintenanceFinished", "maintenance.FinishMaintenanceError", (a, r) =>
            {
                if (r.Warbot.ChasisModuleInstance == null)
                    return "NO_CHASIS";
                if (r.Warbot.BodyModuleInstance == null)
                    return "NO_BODY";
                r.Garage = null;
                return null;
            });
        }

        private StoredModule TakeFromWarehouse(Account a, string instanceId, params ModuleType[] kinds)
        {
            StoredModule sm = a.Warehouse.Find(m => m.Id == instanceId);
            if (sm == null || !kinds.Contains(Static(sm.ModuleId).ModuleType))
                return null;
            a.Warehouse.Remove(sm);
            return sm;
        }

        // Takes a part off; a hand's guns go back to the warehouse with it.
        private void RemovePart(Account a, Warbot w, TargetModule target)
        {
            StoredModule old = GetPart(w, target);
            if (old == null)
                return;
            HandModuleInstance hand = target == TargetModule.LeftHand ? w.LeftHandModuleInstance : target == TargetModule.Chasis || target == TargetModule.Body || target == TargetModule.Scanner ? null : w.RightHandModuleInstance;
            SetPart(w, target, null);
            a.Warehouse.Add(old);
            if (hand != null)
                foreach (char point in FixPoints.Where(c => !FreePoints(w).Contains(c)))
                    RemoveGun(a, w, point.ToString());
        }

        private void RemoveGun(Account a, Warbot w, string fixPoint)
        {
            GunModuleInstance g = GetGun(w, fixPoint);
            if (g == null)
                return;
            SetGun(w, fixPoint, null);
            a.Warehouse.Add(new StoredModule { Id = g.Id, ModuleId = g.ModuleId });
        }

        // {garageIndex, target, moduleId}: the warehouse item goes to the target, what was there back to the warehouse.
        private void InstallModule(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.ModuleInstalled", "maintenance.InstallModuleError", (a, r) =>
            {
                var target = (TargetModule)p.GetByte("target");
                if (target == TargetModule.Guns || target == TargetModule.InternalModule)
                    return "WRONG_TARGET";
                StoredModule sm = TakeFromWarehouse(a, p.GetUtfString("moduleId"), KindOf(target));
                if (sm == null)
                    return "NO_MODULE";
                RemovePart(a, r.Warbot, target);
                SetPart(r.Warbot, target, sm);
                return null;
            });
        }

        private void UninstallModule(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.ModuleUninstalled", "maintenance.UninstallModuleError", (a, r) =>
            {
                var target = (TargetModule)p.GetByte("target");
                if (GetPart(r.Warbot, target) == null)
                    return "NO_MODULE";
                RemovePart(a, r.Warbot, target);
                return null;
            });
        }

        // {garageIndex, gunId, fixPoint}: a gun or mine to a fix point of the robot's hands.
        private void InstallGun(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.GunInstalled", "maintenance.InstallGunError", (a, r) =>
            {
                string point = p.GetUtfString("fixPoint");
                if (GunField(point) == null || !FreePoints(r.Warbot).Contains(point.ToUpperInvariant()))
                    return "NO_FIX_POINT";
                StoredModule sm = TakeFromWarehouse(a, p.GetUtfString("gunId"), ModuleType.GUN, ModuleType.MINE);
                if (sm == null)
                    return "NO_MODULE";
                RemoveGun(a, r.Warbot, point);
                SetGun(r.Warbot, point, sm);
                return null;
            });
        }

        private void UninstallGun(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.GunUninstalled", "maintenance.UninstallGunError", (a, r) =>
            {
                string point = p.GetUtfString("fixPoint");
                if (GetGun(r.Warbot, point) == null)
                    return "NO_MODULE";
                RemoveGun(a, r.Warbot, point);
                return null;
            });
        }

        // {garageIndex, moduleId, slot}: up to the body's internal module count.
        private void InstallInternalModule(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.InternalModuleInstalled", "maintenance.InstallInternalModuleError", (a, r) =>
            {
                List<InternalModuleInstanceInfoDTO> list = r.Warbot.InternalModulesInfo;
                if (r.Warbot.BodyModuleInstance == null || list.Count >= r.Warbot.BodyModuleInstance.MaxInternalModulesCount)
                    return "NO_FREE_SLOT";
                StoredModule sm = TakeFromWarehouse(a, p.GetUtfString("moduleId"), ModuleType.SHIELD);
                if (sm == null)
                    return "NO_MODULE";
                list.Insert(Math.Clamp(p.GetInt("slot"), 0, list.Count), InternalInfo(sm));
                return null;
            });
        }

        private void UninstallInternalModule(Session s, ISFSObject p)
        {
            InGarage(s, p, "maintenance.InternalModuleUninstalled", "maintenance.UninstallInternalModuleError", (a, r) =>
            {
                InternalModuleInstanceInfoDTO m = r.Warbot.InternalModulesInfo.Find(i => i.InstanceId == p.GetUtfString("moduleId"));
                if (m == null)
                    return "NO_MODULE";
                r.Warbot.InternalModulesInfo.Remove(m);
                a.Warehouse.Add(new StoredModule { Id = m.InstanceId, ModuleId = m.ModuleId });
                return null;
            });
        }

        // {warbotName, on}: the body's teleport.
        private void TurnTeleport(Session s, ISFSObject p)
        {
            Robot r = FindRobot(Hangar(s), p.GetUtfString("warbotName"));
            if (r == null || r.Warbot.BodyModuleInstance == null)
            {
                s.Reply("maintenance.TurnTeleportError", Error(r == null ? "NO_WARBOT" : "NO_BODY"));
                return;
            }
            r.Warbot.BodyModuleInstance.TeleportActivated = p.GetBool("on");
            s.Reply("maintenance.TeleportTurned", RobotReply(r));
        }

        // {garageIndex, instanceId} -> {class, data}: an internal module of the warehouse or on one of the account's robots.
        private void GetInternalModule(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            string id = p.GetUtfString("instanceId");
            StoredModule sm = a.Warehouse.Where(m => Static(m.ModuleId).ModuleType == ModuleType.SHIELD)
                .Concat(a.Robots.SelectMany(r => r.Warbot.InternalModulesInfo).Select(i => new StoredModule { Id = i.InstanceId, ModuleId = i.ModuleId }))
                .FirstOrDefault(m => m.Id == id);
            if (sm == null)
            {
                s.Reply("maintenance.GetInternalModuleError", Error("NO_MODULE"));
                return;
            }
            s.Reply("maintenance.InternalModule", ClassEntry(sm));
        }

        // The missing hit points in nanobots; what the held nanobots do not cover in gas and ore (mode 1) or gold (mode 2).
        private RepairCostDTO RepairCost(Account a, Robot r)
        {
            HangarSeed h = seed.Hangar;
            WarbotInfo info = Info(r);
            long only = (info.Hp - info.CurrentHp) * h.RepairNanoPerHp;
            long nano = Math.Min(only, a.Info.NanoBotUnitsCount);
            long rest = only - nano;
            return new RepairCostDTO
            {
                OnlyNanoBotUnitsCost = only,
                NanoBotUnitsCost = nano,
                GasCost = rest * h.RepairResourcesPerNano,
                OreCost = rest * h.RepairResourcesPerNano,
                GoldCost = (rest + h.RepairNanoPerGold - 1) / h.RepairNanoPerGold
            };
        }

        private void GetRepairCost(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            string name = p.GetUtfString("warbotName");
            Robot r = FindRobot(a, name);
            ISFSObject reply = NameReply(name);
            if (r == null)
            {
                reply.PutUtfString("type", "NO_WARBOT");
                s.Reply("maintenance.RepairCostError", reply);
                return;
            }
            reply.PutByteArray("cost", Bytes(RepairCostDTOTransformer.ToArray(RepairCost(a, r))));
            s.Reply("maintenance.RepairCost", reply);
        }

        // {warbotName, mode}: pays the cost and restores the hit points.
        private void RepairBot(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            string name = p.GetUtfString("warbotName");
            Robot r = FindRobot(a, name);
            string error = r == null ? "NO_WARBOT" : null;
            if (error == null)
            {
                RepairCostDTO c = RepairCost(a, r);
                bool gold = p.GetInt("mode") == 2;
                if (gold ? a.Info.GoldCount < c.GoldCost : a.Info.GasCount < c.GasCost || a.Info.OreCount < c.OreCost)
                    error = "NOT_ENOUGH_RESOURCES";
                else
                {
                    a.Info.NanoBotUnitsCount -= c.NanoBotUnitsCost;
                    if (gold)
                        a.Info.GoldCount -= c.GoldCost;
                    else
                    {
                        a.Info.GasCount -= c.GasCost;
                        a.Info.OreCount -= c.OreCost;
                    }
                    r.Damage = 0;
                }
            }
            ISFSObject reply = NameReply(name);
            if (error != null)
            {
                reply.PutUtfString("type", error);
                s.Reply("maintenance.RepairBotError", reply);
                return;
            }
            s.Reply("maintenance.BotRepaired", reply);
        }

        // ---- warehouse.

        // The parts, guns and internal modules of the robot in the request's garage (none if the garage is empty).
        private static List<StoredModule> GarageModules(Account a, ISFSObject p)
        {
            Robot r = a.Robots.Find(o => o.Garage == p.GetInt("garageIndex"));
            if (r == null)
                return new List<StoredModule>();
            Warbot w = r.Warbot;
            return new[] { TargetModule.Chasis, TargetModule.Body, TargetModule.LeftHand, TargetModule.RightHand, TargetModule.Scanner }
                .Select(t => GetPart(w, t)).Where(m => m != null)
                .Concat(Guns(w).Select(g => new StoredModule { Id = g.Id, ModuleId = g.ModuleId }))
                .Concat(w.InternalModulesInfo.Select(i => new StoredModule { Id = i.InstanceId, ModuleId = i.ModuleId })).ToList();
        }

        // {class, data} of an internal module.
        private ISFSObject ClassEntry(StoredModule sm)
        {
            object o = Instance(sm);
            ISFSObject entry = new SFSObject();
            entry.PutUtfString("class", o.GetType().Name);
            entry.PutByteArray("data", Bytes(InstanceBytes(o)));
            return entry;
        }

        // {set: array of instance bytes} of one kind ({type} for chassis and guns), or of {class, data} for internal modules.
        private ISFSObject ModuleList(List<StoredModule> modules, string list, ISFSObject p)
        {
            ISFSArray set = new SFSArray();
            foreach (StoredModule sm in modules)
            {
                ModuleSeed m = Static(sm.ModuleId);
                bool take = list switch
                {
                    "Bodies" => m.ModuleType == ModuleType.BODY,
                    "Hands" => m.ModuleType == ModuleType.HAND,
                    "Scanners" => m.ModuleType == ModuleType.SCANNER,
                    "Chasis" => m.ModuleType == ModuleType.CHASIS && (byte)ChasisTypeOf(sm.ModuleId) == p.GetByte("type"),
                    "Guns" => (m.ModuleType == ModuleType.GUN || m.ModuleType == ModuleType.MINE) && (byte)m.GunType == p.GetByte("type"),
                    _ => m.ModuleType == ModuleType.SHIELD
                };
                if (!take)
                    continue;
                if (list == "InternalModules")
                    set.AddSFSObject(ClassEntry(sm));
                else
                    set.AddByteArray(Bytes(InstanceBytes(Instance(sm))));
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("set", set);
            return reply;
        }

        private ISFSObject ModulesCountReply(List<StoredModule> modules, int impacts, int artifacts)
        {
            List<ModuleSeed> ms = modules.Select(m => Static(m.ModuleId)).ToList();
            var count = new ModulesCount
            {
                InternalModulesCount = ms.Count(m => m.ModuleType == ModuleType.SHIELD),
                ChasisCount = ms.Count(m => m.ModuleType == ModuleType.CHASIS),
                ChasisTypeModulesCount = new HashSet<ChasisTypeModulesCount>(modules.Where(m => Static(m.ModuleId).ModuleType == ModuleType.CHASIS)
                    .GroupBy(m => ChasisTypeOf(m.ModuleId)).Select(g => new ChasisTypeModulesCount { Type = g.Key, Count = g.Count() })),
                BodiesCount = ms.Count(m => m.ModuleType == ModuleType.BODY),
                HandsCount = ms.Count(m => m.ModuleType == ModuleType.HAND),
                ScannersCount = ms.Count(m => m.ModuleType == ModuleType.SCANNER),
                GunsCount = ms.Count(m => m.ModuleType == ModuleType.GUN || m.ModuleType == ModuleType.MINE),
                GunTypeModulesCount = new HashSet<GunTypeModulesCount>(ms.Where(m => m.ModuleType == ModuleType.GUN || m.ModuleType == ModuleType.MINE)
                    .GroupBy(m => m.GunType).Select(g => new GunTypeModulesCount { Type = g.Key, Count = g.Count() })),
                ImpactsCount = impacts,
                ArtifactsCount = artifacts
            };
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("modulesCount", Bytes(ModulesCountTransformer.ToArray(count)));
            return reply;
        }

        // {impacts: [{class, data, count}]}.
        private void GetAvailableImpacts(Session s, ISFSObject p)
        {
            ISFSArray impacts = new SFSArray();
            foreach (var i in Hangar(s).WarehouseImpacts.Where(i => i.Value > 0))
            {
                ImpactSeed desc = seed.StaticProperties.Impacts.Find(d => d.Id == i.Key);
                if (desc == null)
                    continue;
                ISFSObject o = Impact(desc);
                o.PutInt("count", (int)i.Value);
                impacts.AddSFSObject(o);
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("impacts", impacts);
            s.Reply("warehouse.AvailableImpacts", reply);
        }

        private void GetArtifacts(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutUtfStringArray("set", Hangar(s).Artifacts.ToArray());
            s.Reply("warehouse.Artifacts", reply);
        }

        // Cells in use: one per module and artifact, impacts by their items per cell.
        private long UsedCells(Account a)
        {
            long impacts = 0;
            foreach (var i in a.WarehouseImpacts.Where(i => i.Value > 0))
            {
                ImpactSeed d = seed.StaticProperties.Impacts.Find(x => x.Id == i.Key);
                long per = d == null || d.ItemsPerWarehouseCell <= 0 ? 1 : d.ItemsPerWarehouseCell;
                impacts += (i.Value + per - 1) / per;
            }
            return a.Warehouse.Count + a.Artifacts.Count + impacts;
        }

        private void GetWarehouseInfo(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("info", Bytes(WarehouseInfoDTOTransformer.ToArray(new WarehouseInfoDTO { CellsCapacity = a.WarehouseCells, CellsFree = Math.Max(0, a.WarehouseCells - UsedCells(a)) })));
            s.Reply("warehouse.Info", reply);
        }

        // {moduleId: instance id} -> ModulePrice / ModuleSold {moduleId, credits}; selling removes it and credits silver.
        private void SellOrPrice(Session s, ISFSObject p, bool sell)
        {
            Account a = Hangar(s);
            string id = p.GetUtfString("moduleId");
            StoredModule sm = a.Warehouse.Find(m => m.Id == id);
            if (sm == null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", "NO_MODULE");
                s.Reply(sell ? "warehouse.SellModuleError" : "server.Error", e);
                return;
            }
            long credits = Static(sm.ModuleId).Rate * seed.Hangar.SellPerRate;
            if (sell)
            {
                a.Warehouse.Remove(sm);
                a.Info.SilverCount += credits;
            }
            ISFSObject reply = new SFSObject();
            reply.PutUtfString("moduleId", id);
            reply.PutLong("credits", credits);
            s.Reply(sell ? "warehouse.ModuleSold" : "warehouse.ModulePrice", reply);
        }

        // {moduleId: instance id} -> ResourcesAfterRecycle / ModuleRecycled {moduleId, resources}; recycling removes it and credits ore and gas.
        private void Recycle(Session s, ISFSObject p, bool recycle)
        {
            Account a = Hangar(s);
            string id = p.GetUtfString("moduleId");
            StoredModule sm = a.Warehouse.Find(m => m.Id == id);
            if (sm == null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", "NO_MODULE");
                s.Reply(recycle ? "warehouse.RecycleModuleError" : "server.Error", e);
                return;
            }
            int rate = Static(sm.ModuleId).Rate;
            var res = new RecycleResources { Ore = rate * seed.Hangar.RecycleOrePerRate, Gas = rate * seed.Hangar.RecycleGasPerRate };
            if (recycle)
            {
                a.Warehouse.Remove(sm);
                a.Info.OreCount += res.Ore;
                a.Info.GasCount += res.Gas;
            }
            ISFSObject reply = new SFSObject();
            reply.PutUtfString("moduleId", id);
            reply.PutByteArray("resources", Bytes(RecycleResourcesTransformer.ToArray(res)));
            s.Reply(recycle ? "warehouse.ModuleRecycled" : "warehouse.ResourcesAfterRecycle", reply);
        }

        // ---- ts. (transit storage)

        private static ISFSArray ModuleEntries(IEnumerable<StoredModule> modules)
        {
            ISFSArray array = new SFSArray();
            foreach (StoredModule sm in modules)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("instanceId", sm.Id);
                o.PutUtfString("moduleId", sm.ModuleId);
                array.AddSFSObject(o);
            }
            return array;
        }

        // {} -> {boxes: [BonusBox bytes, {modules, impacts}, ...], modules: [{instanceId, moduleId}], impacts: [{impactId, count}]}.
        private void GetAllItems(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            ISFSArray boxes = new SFSArray();
            foreach (Box b in a.Boxes)
                AddBox(boxes, b);
            ISFSArray impacts = new SFSArray();
            foreach (var i in a.TransitImpacts)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("impactId", i.Key);
                o.PutLong("count", i.Value);
                impacts.AddSFSObject(o);
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("boxes", boxes);
            reply.PutSFSArray("modules", ModuleEntries(a.Transit));
            reply.PutSFSArray("impacts", impacts);
            s.Reply("ts.AllItems", reply);
        }

        // Moves the named items (moduleInstanceId / impactId, moduleInstancesIds / impactsIds, or all) of the transit storage,
        // or of its box bonusBoxIndex, to the warehouse while it has free cells. An emptied box credits its resources and goes.
        // -> <request>Done {capacity, freeCells} or <request>Error {error_type}.
        private void MoveToWarehouse(Session s, ISFSObject p, string request, int? boxIndex)
        {
            Account a = Hangar(s);
            bool all = request.Contains("MoveAll");
            var moduleIds = new HashSet<string>(p.ContainsKey("moduleInstancesIds") ? p.GetUtfStringArray("moduleInstancesIds") : new string[0]);
            var impactIds = new HashSet<string>(p.ContainsKey("impactsIds") ? p.GetUtfStringArray("impactsIds") : new string[0]);
            if (p.ContainsKey("moduleInstanceId"))
                moduleIds.Add(p.GetUtfString("moduleInstanceId"));
            if (p.ContainsKey("impactId"))
                impactIds.Add(p.GetUtfString("impactId"));
            Box box = null;
            string error = null;
            if (boxIndex.HasValue)
            {
                box = boxIndex.Value >= 0 && boxIndex.Value < a.Boxes.Count ? a.Boxes[boxIndex.Value] : null;
                error = box == null ? "NO_BOX" : box.Info.Locked ? "BOX_LOCKED" : null;
            }
            List<StoredModule> modules = box != null ? box.Modules : a.Transit;
            Dictionary<string, long> impacts = box != null ? box.Impacts : a.TransitImpacts;
            List<StoredModule> moving = modules.Where(m => all || moduleIds.Contains(m.Id)).ToList();
            List<string> movingImpacts = impacts.Keys.Where(k => all || impactIds.Contains(k)).ToList();
            if (error == null && !all && moving.Count + movingImpacts.Count == 0)
                error = "NO_ITEM";
            if (error == null && UsedCells(a) + moving.Count > a.WarehouseCells)
                error = "NO_FREE_CELLS";
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", error);
                s.Reply(request + "Error", e);
                return;
            }
            foreach (StoredModule m in moving)
            {
                modules.Remove(m);
                a.Warehouse.Add(m);
            }
            foreach (string id in movingImpacts)
            {
                a.WarehouseImpacts[id] = (a.WarehouseImpacts.TryGetValue(id, out long held) ? held : 0) + impacts[id];
                impacts.Remove(id);
            }
            if (box != null && box.Modules.Count == 0 && box.Impacts.Count == 0)
            {
                a.Info.GasCount += box.Info.Gas;
                a.Info.OreCount += box.Info.Ore;
                a.Info.GoldCount += box.Info.Gold;
                a.Boxes.Remove(box);
            }
            ISFSObject reply = new SFSObject();
            reply.PutLong("capacity", a.WarehouseCells);
            reply.PutLong("freeCells", Math.Max(0, a.WarehouseCells - UsedCells(a)));
            s.Reply(request + "Done", reply);
        }

        // {bonusBoxIndex, moduleInstanceId?, impactId?}: drops the item from the box.
        private void RemoveItemFromBonusBox(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            int index = p.GetInt("bonusBoxIndex");
            if (index < 0 || index >= a.Boxes.Count)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", "NO_BOX");
                s.Reply("ts.RemoveItemFromBonusBoxError", e);
                return;
            }
            Box box = a.Boxes[index];
            if (p.ContainsKey("moduleInstanceId"))
                box.Modules.RemoveAll(m => m.Id == p.GetUtfString("moduleInstanceId"));
            if (p.ContainsKey("impactId"))
                box.Impacts.Remove(p.GetUtfString("impactId"));
            s.Reply("ts.RemoveItemFromBonusBoxDone", new SFSObject());
        }

        // {bonusBoxIndex}: a locked box opens for its unlock cost in gold.
        private void UnlockPremiumBox(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            int index = p.GetInt("bonusBoxIndex");
            Box box = index >= 0 && index < a.Boxes.Count ? a.Boxes[index] : null;
            string error = box == null ? "NO_BOX" : !box.Info.Locked ? "NOT_LOCKED" : a.Info.GoldCount < box.Info.UnlockCost ? "NOT_ENOUGH_GOLD" : null;
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", error);
                s.Reply("ts.UnlockPremiumBoxError", e);
                return;
            }
            a.Info.GoldCount -= box.Info.UnlockCost;
            box.Info.Locked = false;
            s.Reply("ts.UnlockPremiumBoxDone", new SFSObject());
        }

        // ---- store.

        // {productId} -> BuyProductDone or BuyProductError {error_type}: the price in chips (gold); bot_expand adds a robot
        // slot, the other products their ore, gas and warehouse cells.
        private void BuyProduct(Session s, ISFSObject p)
        {
            Account a = Hangar(s);
            StoreProductSeed product = seed.StoreProducts.Find(sp => sp.Id == p.GetUtfString("productId"));
            string error = product == null ? "NO_PRODUCT" : a.Info.GoldCount < product.Price ? "NOT_ENOUGH_GOLD" : null;
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", error);
                s.Reply("store.BuyProductError", e);
                return;
            }
            a.Info.GoldCount -= product.Price;
            if (product.Id == "bot_expand")
                a.WarbotSlots++;
            a.Info.OreCount += product.Ore ?? 0;
            a.Info.GasCount += product.Gas ?? 0;
            a.WarehouseCells += product.StoreCellsGrow ?? 0;
            s.Reply("store.BuyProductDone", new SFSObject());
        }
    }
}
