// Stand-in for the game server: the static game data (hangar.GetStaticProperties) and its section of the data file.
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // hangar.StaticProperties: modules, impacts, power-ups, premiums, nanobot speed (the daily bonus table is DailyBonus).
        public StaticPropertiesSeed StaticProperties { get; set; } = new StaticPropertiesSeed();
    }

    public class StaticPropertiesSeed
    {
        public List<ModuleSeed> Modules { get; set; } = new List<ModuleSeed>();
        public List<ImpactSeed> Impacts { get; set; } = new List<ImpactSeed>();
        public List<PowerUpSeed> PowerUps { get; set; } = new List<PowerUpSeed>();
        public List<PremiumSeed> Premiums { get; set; } = new List<PremiumSeed>();
        // Nanobots generated per second.
        public double NanobotsGenerateSpeed { get; set; }
    }

    // A module of any kind; the fields a kind has no use for stay 0. Enums by name.
    public class ModuleSeed
    {
        public string Id { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public ModuleType ModuleType { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public GunType GunType { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public TierEnum Tier { get; set; }
        public int Level { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public ItemQuality Quality { get; set; }
        public int Version { get; set; } = 1;
        public int Rate { get; set; }
        public AttackResistence AttackResistence { get; set; } = new AttackResistence();
        public int Weight { get; set; }
        public int InitHitPoints { get; set; }
        public int MaxDamage { get; set; }
        public float RateOfFire { get; set; }
        public int Dispersion { get; set; }
        public float Traverse { get; set; }
        public int MaxAttackDistance { get; set; }
        public int MinAttackDistance { get; set; }
        public float EffectiveRateOfFire { get; set; }
        public int EffectiveDispersion { get; set; }
        public float EffectiveTraverse { get; set; }
        public int EffectiveMaxAttackDistance { get; set; }
        public int EffectiveMinAttackDistance { get; set; }
        public float RepairSpeed { get; set; }
        public int Absorb { get; set; }
        public int GeneratorPower { get; set; }
        public int PowerConsumption { get; set; }
        public int TeleportPower { get; set; }
        public int LoadLimit { get; set; }
        public int RoadSpeed { get; set; }
        public int ViewRange { get; set; }
        public float BodyRotateSpeed { get; set; }
        public int FixPositions { get; set; }
        public int MaxInternalModulesCount { get; set; }
    }

    // A napalm (radius, damage) or an energy cartridge (points).
    public class ImpactSeed
    {
        public string Id { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public ImpactType Type { get; set; }
        public int Level { get; set; }
        public int Cooldown { get; set; }
        public int? Period { get; set; }
        public int? Duration { get; set; }
        public int ItemsPerWarehouseCell { get; set; }
        public int? MaxMissionPack { get; set; }
        public int Points { get; set; }
        public int Radius { get; set; }
        public int Damage { get; set; }
        public bool Pvp { get; set; }
    }

    public class PowerUpSeed
    {
        public string Id { get; set; }
        public int Immortality { get; set; }
        public int Damage { get; set; }
        public int Hp { get; set; }
        public int Shp { get; set; }
        public int RoadSpeed { get; set; }
    }

    public class PremiumSeed
    {
        public string Id { get; set; }
        [JsonConverter(typeof(JsonStringEnumConverter))] public ItemQuality Quality { get; set; }
    }

    public partial class GameServer
    {
        // {} -> {modules, impacts, powerUps, premiums, dailyBonus, nanobotsGenerateSpeed} (as src/StaticPropertiesItem.cs reads it).
        private void GetStaticProperties(Session s, ISFSObject p)
        {
            StaticPropertiesSeed data = seed.StaticProperties;
            ISFSObject reply = new SFSObject();

            ISFSArray modules = new SFSArray();
            foreach (ModuleSeed m in data.Modules)
                modules.AddSFSObject(Module(m));
            reply.PutSFSArray("modules", modules);

            ISFSArray impacts = new SFSArray();
            foreach (ImpactSeed i in data.Impacts)
                impacts.AddSFSObject(Impact(i));
            reply.PutSFSArray("impacts", impacts);

            ISFSArray powerUps = new SFSArray();
            foreach (PowerUpSeed u in data.PowerUps)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("id", u.Id);
                o.PutInt("immortality", u.Immortality);
                o.PutInt("damage", u.Damage);
                o.PutInt("hp", u.Hp);
                o.PutInt("shp", u.Shp);
                o.PutInt("roadSpeed", u.RoadSpeed);
                powerUps.AddSFSObject(o);
            }
            reply.PutSFSArray("powerUps", powerUps);

            ISFSArray premiums = new SFSArray();
            foreach (PremiumSeed u in data.Premiums)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("id", u.Id);
                o.PutByte("quality", (byte)u.Quality);
                premiums.AddSFSObject(o);
            }
            reply.PutSFSArray("premiums", premiums);

            // Day N of the cycle is the seed's entry N-1 (what player.GetDailyBonusInfo credits).
            ISFSArray days = new SFSArray();
            for (int i = 0; i < seed.DailyBonus.Count; i++)
            {
                Reward r = seed.DailyBonus[i];
                ISFSObject o = new SFSObject();
                o.PutInt("nDay", i + 1);
                o.PutInt("gold", (int)r.Gold);
                o.PutInt("gas", (int)r.Gas);
                o.PutInt("ore", (int)r.Ore);
                o.PutBool("prem", false);
                days.AddSFSObject(o);
            }
            reply.PutSFSArray("dailyBonus", days);

            reply.PutDouble("nanobotsGenerateSpeed", data.NanobotsGenerateSpeed);
            s.Reply("hangar.StaticProperties", reply);
        }

        private static ISFSObject Module(ModuleSeed m)
        {
            ISFSObject o = new SFSObject();
            o.PutUtfString("id", m.Id);
            o.PutByte("moduleType", (byte)m.ModuleType);
            o.PutByte("gunType", (byte)m.GunType);
            o.PutByte("tier", (byte)m.Tier);
            o.PutInt("level", m.Level);
            o.PutByte("quality", (byte)m.Quality);
            o.PutInt("version", m.Version);
            o.PutInt("rate", m.Rate);
            o.PutByteArray("attackResistence", Bytes(AttackResistenceTransformer.ToArray(m.AttackResistence)));
            o.PutInt("weight", m.Weight);
            o.PutInt("initHitPoints", m.InitHitPoints);
            o.PutInt("maxDamage", m.MaxDamage);
            o.PutFloat("rateOfFire", m.RateOfFire);
            o.PutInt("dispersion", m.Dispersion);
            o.PutFloat("traverse", m.Traverse);
            o.PutInt("maxAttackDistance", m.MaxAttackDistance);
            o.PutInt("minAttackDistance", m.MinAttackDistance);
            o.PutFloat("effectiveRateOfFire", m.EffectiveRateOfFire);
            o.PutInt("effectiveDispersion", m.EffectiveDispersion);
            o.PutFloat("effectiveTraverse", m.EffectiveTraverse);
            o.PutInt("effectiveMaxAttackDistance", m.EffectiveMaxAttackDistance);
            o.PutInt("effectiveMinAttackDistance", m.EffectiveMinAttackDistance);
            o.PutFloat("repairSpeed", m.RepairSpeed);
            o.PutInt("absorb", m.Absorb);
            o.PutInt("generatorPower", m.GeneratorPower);
            o.PutInt("powerConsumption", m.PowerConsumption);
            o.PutInt("teleportPower", m.TeleportPower);
            o.PutInt("loadLimit", m.LoadLimit);
            o.PutInt("roadSpeed", m.RoadSpeed);
            o.PutInt("viewRange", m.ViewRange);
            o.PutFloat("bodyRotateSpeed", m.BodyRotateSpeed);
            o.PutInt("fixPositions", m.FixPositions);
            o.PutInt("maxInternalModulesCount", m.MaxInternalModulesCount);
            return o;
        }

        // {class: the Model class, data: its transformer's bytes, pvp}.
        private static ISFSObject Impact(ImpactSeed i)
        {
            ISFSObject o = new SFSObject();
            if (i.Type == ImpactType.NAPALM)
            {
                o.PutUtfString("class", "Napalm");
                o.PutByteArray("data", Bytes(NapalmTransformer.ToArray(Describe(new Napalm { Radius = i.Radius, Damage = i.Damage }, i))));
            }
            else
            {
                o.PutUtfString("class", "EnergyCartridge");
                o.PutByteArray("data", Bytes(EnergyCartridgeTransformer.ToArray(Describe(new EnergyCartridge { Points = i.Points }, i))));
            }
            o.PutBool("pvp", i.Pvp);
            return o;
        }

        private static T Describe<T>(T desc, ImpactSeed i) where T : ImpactDesc
        {
            desc.Id = i.Id;
            desc.Level = i.Level;
            desc.Cooldown = i.Cooldown;
            desc.Period = i.Period;
            desc.Duration = i.Duration;
            desc.ItemsPerWarehouseCell = i.ItemsPerWarehouseCell;
            desc.MaxMissionPack = i.MaxMissionPack;
            return desc;
        }
    }
}
