// Stand-in for the game server: the accounts, kept in memory, and the data file each new one is seeded from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using Net.Galreto.Warbots.Model;

namespace GameServerStandIn
{
    // The data file (seed.json beside the server). Unknown keys are ignored.
    public partial class Seed
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public bool IsProduction { get; set; }
        public int Version { get; set; } = 10;
        public List<string> PrivilegedDevices { get; set; } = new List<string>();

        // The chat rooms a session joins after logging in to an account.
        public List<string> ChatRooms { get; set; } = new List<string>();

        // A new account's WarbotAccountDTO fields (resources, counters, ...), by their field names.
        public JsonElement Account { get; set; }
        public long MaxNanoBots { get; set; } = 770;
        public Dictionary<string, string> Variables { get; set; } = new Dictionary<string, string>();

        // One reward per day of the daily bonus cycle; day N of a run of daily logins gets entry N-1.
        public List<Reward> DailyBonus { get; set; } = new List<Reward>();

        public static Seed Load(string path)
        {
            return JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), Options);
        }

        public WarbotAccountDTO NewAccountInfo()
        {
            return Account.ValueKind == JsonValueKind.Object
                ? Account.Deserialize<WarbotAccountDTO>(Options)
                : new WarbotAccountDTO();
        }
    }

    public class Reward
    {
        public long Gold { get; set; }
        public long Silver { get; set; }
        public long Gas { get; set; }
        public long Ore { get; set; }
        public long NanoBots { get; set; }
    }

    public partial class Account
    {
        public WarbotAccountDTO Info;
        public long MaxNanoBots;
        public Dictionary<string, string> Variables;
        // When the nanobots last grew (or were full).
        public DateTime NanoBotsGrownAt = DateTime.UtcNow;
        public DateTime? LastBonusDay;
        public int BonusDay;

        public long Id
        {
            get { return Info.Id ?? 0; }
        }

        public void Credit(Reward r)
        {
            Info.GoldCount += r.Gold;
            Info.SilverCount += r.Silver;
            Info.GasCount += r.Gas;
            Info.OreCount += r.Ore;
            Info.NanoBotUnitsCount = Math.Min(MaxNanoBots, Info.NanoBotUnitsCount + r.NanoBots);
        }

        // Whole nanobots grown at perSecond since they last grew, up to the maximum; the part of a nanobot is kept.
        public void GrowNanoBots(double perSecond)
        {
            DateTime now = DateTime.UtcNow;
            if (Info.NanoBotUnitsCount >= MaxNanoBots || perSecond <= 0)
            {
                NanoBotsGrownAt = now;
                return;
            }
            long grown = (long)((now - NanoBotsGrownAt).TotalSeconds * perSecond);
            if (grown > 0)
            {
                Info.NanoBotUnitsCount = Math.Min(MaxNanoBots, Info.NanoBotUnitsCount + grown);
                NanoBotsGrownAt = NanoBotsGrownAt.AddSeconds(grown / perSecond);
            }
        }
    }

    // Callers hold the server's lock.
    public partial class AccountStore
    {
        private readonly List<Account> accounts = new List<Account>();
        private readonly Seed seed;
        // The newest id handed out; removed accounts' ids are not given again.
        private long lastId;

        public AccountStore(Seed seed)
        {
            this.seed = seed;
        }

        // login and passwordHash null: a generated login and a random hash. Null when the login is taken.
        public Account Create(string login, string passwordHash)
        {
            login = string.IsNullOrEmpty(login) ? "player" + (lastId + 1) : login;
            if (Find(login) != null)
                return null;
            long id = ++lastId;
            WarbotAccountDTO info = seed.NewAccountInfo();
            info.Id = id;
            info.Login = login;
            info.NickName = info.NickName ?? login;
            info.PasswordHash = string.IsNullOrEmpty(passwordHash) ? Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32)) : passwordHash;
            info.CreateTimestamp = DateTimeExt.ToUnixTime(DateTime.UtcNow);
            var account = new Account
            {
                Info = info,
                MaxNanoBots = seed.MaxNanoBots,
                Variables = new Dictionary<string, string>(seed.Variables)
            };
            accounts.Add(account);
            return account;
        }

        // By login or by registered e-mail, ignoring case.
        public Account Find(string user)
        {
            return accounts.Find(a => string.Equals(a.Info.Login, user, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(a.Info.Email) && string.Equals(a.Info.Email, user, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
