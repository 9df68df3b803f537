/*
 * Load empties five static tables and refills them from one server object, keyed by the id each
 * entry carries; it also reads the nanobot speed. The four id getters look entries up and return
 * null for unknown or null ids. Robots are kept in a separate table, filled only by RememberWarbot
 * and left alone by Load. GetTexLevelWarbot joins the two, averaging badge levels over the
 * remembered robot's modules that the module table knows. Module and impact entries fetch their
 * hash and ModelInfo lazily through ModelInformation.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

/// <summary>
/// The client's copy of the server's static data (modules, impacts, power-ups, premiums, the
/// daily bonus table, the nanobot speed), filled from the hangar.StaticProperties reply, and the
/// robots last received from the hangar, for their tech level.
/// </summary>
public static class StaticPropertiesItem
{
    /// <summary>
    /// One module's numbers as ReadModule reads them. The effective fields are sent separately from
    /// their base fields and are not derived here.
    /// </summary>
    public class ModuleStaticProperty
    {
        public ModuleType ModuleType;
        public GunType GunType;
        public TierEnum Tier;
        public int Level;
        public ItemQuality Quality;
        public int Version;
        public int Rate;

        public AttackResistence AttackResistence;
        public int Weight;
        public int InitHitPoints;
        public int MaxDamage;
        public float RateOfFire;
        public int Dispersion;
        public float Traverse;
        public int MaxAttackDistance;
        public int MinAttackDistance;
        public float effectiveRateOfFire;
        public int effectiveDispersion;
        public float effectiveTraverse;
        public int effectiveMaxAttackDistance;
        public int effectiveMinAttackDistance;
        public float RepairSpeed;
        public int Absorb;
        public int GeneratorPower;
        public int PowerConsumption;
        public int TeleportPower;
        public int LoadLimit;
        public int RoadSpeed;
        public int ViewRange;
        public float BodyRotateSpeed;
        public int FixPositions;
        public int MaxInternalModulesCount;

        /// <summary>
        /// Setting Hash or ModelInfo does not set this flag, so the first get still calls
        /// ModelInformation.ConnectModuleToModel.
        /// </summary>
        private bool _connected;
        private string _hash;
        private ModelInfo _modelInfo;

        // Hash and ModelInfo come from the Models data on first use, so only screens that show
        // models read it.
        public string Hash
        {
            get { Connect(); return _hash; }
            set { _hash = value; }
        }

        public ModelInfo ModelInfo
        {
            get { Connect(); return _modelInfo; }
            set { _modelInfo = value; }
        }

        /// <summary>
        /// The flag is set before the call, so the lookup runs at most once per instance. A getter
        /// reached again from inside the lookup returns the current field instead of starting it
        /// again.
        /// </summary>
        private void Connect()
        {
            if (!_connected)
            {
                _connected = true;
                ModelInformation.ConnectModuleToModel(this);
            }
        }
    }

    /// <summary>
    /// Filled by ReadImpact. The napalm fields are set only for napalm and ChargeShield only for
    /// energy cartridges; the fields of the other kind stay 0.
    /// </summary>
    public class ImpactStaticProperty
    {
        public ImpactType Type;
        public int Level;
        public int ChargeShield;
        public int CoolDown;
        public int Duration;
        public int ItemPerWarehouseCell;
        public int NapalmDamag;
        public int NapalmRadius;
        public int Periodical;
        public bool pvp;

        private bool _connected;
        private string _hash;
        private ModelInfo _modelInfo;

        public string Hash
        {
            get { Connect(); return _hash; }
            set { _hash = value; }
        }

        public ModelInfo ModelInfo
        {
            get { Connect(); return _modelInfo; }
            set { _modelInfo = value; }
        }

        /// <summary>
        /// Same once-only lazy connection as the module's, through
        /// ModelInformation.ConnectImpactToModel.
        /// </summary>
        private void Connect()
        {
            if (!_connected)
            {
                _connected = true;
                ModelInformation.ConnectImpactToModel(this);
            }
        }
    }

    public class PowerUpStaticProperty
    {
        public int Immortality;
        public int Damage;
        public int Hp;
        public int Shp;
        public int RoadSpeed;
    }

    public class PremiumStaticProperty
    {
        public ItemQuality Quality;
    }

    public class DailyBonusProperty
    {
        public int NDay;
        public int Gold;
        public int Gas;
        public int Ore;
        public bool Prem;
    }

    /// <summary>
    /// Keyed by the id each entry carries; when one reply repeats an id, the last entry wins.
    /// </summary>
    private static readonly Dictionary<string, ModuleStaticProperty> Modules = new Dictionary<string, ModuleStaticProperty>();
    private static readonly Dictionary<string, ImpactStaticProperty> Impacts = new Dictionary<string, ImpactStaticProperty>();
    private static readonly Dictionary<string, PowerUpStaticProperty> PowerUps = new Dictionary<string, PowerUpStaticProperty>();
    private static readonly Dictionary<string, PremiumStaticProperty> Premiums = new Dictionary<string, PremiumStaticProperty>();
    private static readonly List<DailyBonusProperty> DailyBonus = new List<DailyBonusProperty>();
    /// <summary>
    /// Keyed by robot name and filled only by RememberWarbot; Load never clears it.
    /// </summary>
    private static readonly Dictionary<string, Warbot> Warbots = new Dictionary<string, Warbot>();
    private static double _nanobotsGenerateSpeed;

    /// <summary>
    /// Replaces the tables with those of a hangar.StaticProperties reply.
    /// </summary>
    public static void Load(ISFSObject data)
    {
        // Clearing first means an id missing from the new reply is no longer found, instead of
        // keeping its old values.
        Modules.Clear();
        Impacts.Clear();
        PowerUps.Clear();
        Premiums.Clear();
        DailyBonus.Clear();

        ISFSArray modules = data.GetSFSArray("modules");
        for (int i = 0; i < modules.Count; i++)
        {
            ISFSObject o = modules.GetSFSObject(i);
            Modules[o.GetUtfString("id")] = ReadModule(o);
        }

        ISFSArray impacts = data.GetSFSArray("impacts");
        for (int i = 0; i < impacts.Count; i++)
        {
            string id;
            // Impacts carry no id key of their own; the id comes from the decoded data bytes.
            ImpactStaticProperty impact = ReadImpact(impacts.GetSFSObject(i), out id);
            Impacts[id] = impact;
        }

        ISFSArray powerUps = data.GetSFSArray("powerUps");
        for (int i = 0; i < powerUps.Count; i++)
        {
            ISFSObject o = powerUps.GetSFSObject(i);
            PowerUps[o.GetUtfString("id")] = new PowerUpStaticProperty
            {
                Immortality = o.GetInt("immortality"),
                Damage = o.GetInt("damage"),
                Hp = o.GetInt("hp"),
                Shp = o.GetInt("shp"),
                RoadSpeed = o.GetInt("roadSpeed")
            };
        }

        ISFSArray premiums = data.GetSFSArray("premiums");
        for (int i = 0; i < premiums.Count; i++)
        {
            ISFSObject o = premiums.GetSFSObject(i);
            // The quality arrives as a byte and is cast to ItemQuality.
            Premiums[o.GetUtfString("id")] = new PremiumStaticProperty { Quality = (ItemQuality)o.GetByte("quality") };
        }

        // The days are kept in reply order and are not sorted here.
        ISFSArray days = data.GetSFSArray("dailyBonus");
        for (int i = 0; i < days.Count; i++)
        {
            ISFSObject o = days.GetSFSObject(i);
            DailyBonus.Add(new DailyBonusProperty
            {
                NDay = o.GetInt("nDay"),
                Gold = o.GetInt("gold"),
                Gas = o.GetInt("gas"),
                Ore = o.GetInt("ore"),
                Prem = o.GetBool("prem")
            });
        }

        _nanobotsGenerateSpeed = data.GetDouble("nanobotsGenerateSpeed");
    }

    /// <summary>
    /// Enums arrive as bytes and are cast. Attack resistance arrives as a byte array that
    /// AttackResistenceTransformer decodes.
    /// </summary>
    private static ModuleStaticProperty ReadModule(ISFSObject o)
    {
        return new ModuleStaticProperty
        {
            ModuleType = (ModuleType)o.GetByte("moduleType"),
            GunType = (GunType)o.GetByte("gunType"),
            Tier = (TierEnum)o.GetByte("tier"),
            Level = o.GetInt("level"),
            Quality = (ItemQuality)o.GetByte("quality"),
            Version = o.GetInt("version"),
            Rate = o.GetInt("rate"),
            Weight = o.GetInt("weight"),
            InitHitPoints = o.GetInt("initHitPoints"),
            MaxDamage = o.GetInt("maxDamage"),
            RateOfFire = o.GetFloat("rateOfFire"),
            Dispersion = o.GetInt("dispersion"),
            Traverse = o.GetFloat("traverse"),
            MaxAttackDistance = o.GetInt("maxAttackDistance"),
            MinAttackDistance = o.GetInt("minAttackDistance"),
            effectiveRateOfFire = o.GetFloat("effectiveRateOfFire"),
            effectiveDispersion = o.GetInt("effectiveDispersion"),
            effectiveTraverse = o.GetFloat("effectiveTraverse"),
            effectiveMaxAttackDistance = o.GetInt("effectiveMaxAttackDistance"),
            effectiveMinAttackDistance = o.GetInt("effectiveMinAttackDistance"),
            RepairSpeed = o.GetFloat("repairSpeed"),
            Absorb = o.GetInt("absorb"),
            GeneratorPower = o.GetInt("generatorPower"),
            PowerConsumption = o.GetInt("powerConsumption"),
            TeleportPower = o.GetInt("teleportPower"),
            LoadLimit = o.GetInt("loadLimit"),
            RoadSpeed = o.GetInt("roadSpeed"),
            ViewRange = o.GetInt("viewRange"),
            BodyRotateSpeed = o.GetFloat("bodyRotateSpeed"),
            FixPositions = o.GetInt("fixPositions"),
            MaxInternalModulesCount = o.GetInt("maxInternalModulesCount"),
            AttackResistence = AttackResistenceTransformer.ToObject(o.GetByteArray("attackResistence").Bytes)
        };
    }

    // {class: "Napalm" or "EnergyCartridge", data: that class's bytes, pvp}.
    private static ImpactStaticProperty ReadImpact(ISFSObject o, out string id)
    {
        // Any class other than "Napalm", including a missing one, is decoded as an energy
        // cartridge.
        byte[] bytes = o.GetByteArray("data").Bytes;
        ImpactDesc desc;
        var impact = new ImpactStaticProperty { pvp = o.GetBool("pvp") };
        if (o.GetUtfString("class") == "Napalm")
        {
            Napalm napalm = NapalmTransformer.ToObject(bytes);
            impact.Type = ImpactType.NAPALM;
            impact.NapalmDamag = napalm.Damage;
            impact.NapalmRadius = napalm.Radius;
            desc = napalm;
        }
        else
        {
            EnergyCartridge cartridge = EnergyCartridgeTransformer.ToObject(bytes);
            impact.Type = ImpactType.ENERGY_CARTRIDGE;
            impact.ChargeShield = cartridge.Points;
            desc = cartridge;
        }
        // The id, level, cooldown, duration, period and cell count come from the ImpactDesc part
        // shared by both kinds; a missing duration or period becomes 0.
        id = desc.Id;
        impact.Level = desc.Level;
        impact.CoolDown = desc.Cooldown;
        impact.Duration = desc.Duration ?? 0;
        impact.Periodical = desc.Period ?? 0;
        impact.ItemPerWarehouseCell = desc.ItemsPerWarehouseCell;
        return impact;
    }

    /// <summary>
    /// Null for an id the server did not send.
    /// </summary>
    public static ModuleStaticProperty GetModule(string moduleId)
    {
        ModuleStaticProperty m;
        // The null check matters because Dictionary.TryGetValue throws ArgumentNullException for a
        // null key. The three getters below use the same guard.
        return moduleId != null && Modules.TryGetValue(moduleId, out m) ? m : null;
    }

    public static ImpactStaticProperty GetImpact(string impactId)
    {
        ImpactStaticProperty i;
        return impactId != null && Impacts.TryGetValue(impactId, out i) ? i : null;
    }

    public static PowerUpStaticProperty GetPowerUp(string powerUpId)
    {
        PowerUpStaticProperty p;
        return powerUpId != null && PowerUps.TryGetValue(powerUpId, out p) ? p : null;
    }

    public static PremiumStaticProperty GetPremium(string premiumId)
    {
        PremiumStaticProperty p;
        return premiumId != null && Premiums.TryGetValue(premiumId, out p) ? p : null;
    }

    /// <summary>
    /// A new list each call (callers sort it).
    /// </summary>
    public static List<DailyBonusProperty> GetAllDailyProperty()
    {
        // The copy lets a caller sort or change its list without reordering the stored table.
        return new List<DailyBonusProperty>(DailyBonus);
    }

    /// <summary>
    /// Nanobots generated per second.
    /// </summary>
    public static double GetNanobotsGenerateSpeed()
    {
        return _nanobotsGenerateSpeed;
    }

    /// <summary>
    /// Keeps the robot as the hangar last sent it, by name, for GetTexLevelWarbot.
    /// </summary>
    public static void RememberWarbot(Warbot warbot)
    {
        // A robot with a null name is ignored; a later robot with the same name replaces the
        // earlier one.
        if (warbot != null && warbot.Name != null)
        {
            Warbots[warbot.Name] = warbot;
        }
    }

    /// <summary>
    /// The robot's tech level: the mean of the levels shown on the badges of its fitted modules,
    /// internal ones included. 0 for a robot the hangar has not sent or one
    /// with no known module.
    /// </summary>
    public static float GetTexLevelWarbot(string warbotName)
    {
        Warbot w;
        // The name is checked for null first, since TryGetValue does not accept a null key.
        if (warbotName == null || !Warbots.TryGetValue(warbotName, out w))
        {
            return 0f;
        }
        // Empty slots add null ids. GetModule returns null for them, so they are left out of the
        // mean rather than counted as 0.
        var ids = new List<string>
        {
            w.ChasisModuleInstance == null ? null : w.ChasisModuleInstance.ModuleId,
            w.BodyModuleInstance == null ? null : w.BodyModuleInstance.ModuleId,
            w.LeftHandModuleInstance == null ? null : w.LeftHandModuleInstance.ModuleId,
            w.RightHandModuleInstance == null ? null : w.RightHandModuleInstance.ModuleId,
            w.ScannerModuleInstance == null ? null : w.ScannerModuleInstance.ModuleId
        };
        // All fourteen gun fix points are read, whether or not the robot's hands offer them.
        foreach (GunModuleInstance gun in new[] { w.GunD, w.GunE, w.GunF, w.GunI, w.GunH, w.GunG, w.GunK,
                     w.GunM, w.GunN, w.GunO, w.GunP, w.GunQ, w.GunY, w.GunZ })
        {
            ids.Add(gun == null ? null : gun.ModuleId);
        }
        // A null internal module list adds no ids.
        if (w.InternalModulesInfo != null)
        {
            foreach (InternalModuleInstanceInfoDTO internalModule in w.InternalModulesInfo)
            {
                ids.Add(internalModule.ModuleId);
            }
        }

        // Example: a chassis with rate 30 counts 3, a gun with rate 20 counts 4, and a body
        // missing from the module table counts nothing, giving (3 + 4) / 2 = 3.5. The division is
        // in float, so a chassis rate of 23 counts 2.3.
        float sum = 0f;
        int count = 0;
        foreach (string id in ids)
        {
            ModuleStaticProperty m = GetModule(id);
            if (m != null)
            {
                // The level on the module's badge: the rate over 5 for guns and mines, else over 10.
                sum += m.ModuleType == ModuleType.GUN || m.ModuleType == ModuleType.MINE ? m.Rate / 5f : m.Rate / 10f;
                count++;
            }
        }
        // When no module is found, 0 is returned instead of dividing by zero.
        return count == 0 ? 0f : sum / count;
    }
}
