// Stand-in for the game server: promo codes, the new-game account removal, the developer cheats that change
// resources, and the client's activity reports (other.*).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // Promo code (as the client sends it: upper case, three parts joined by "-") -> what it credits, once per account.
        public Dictionary<string, Reward> GiftCodes { get; set; } = new Dictionary<string, Reward>();

        // What the developer button "add resources" credits.
        public Reward CheatResources { get; set; } = new Reward();
    }

    public partial class Account
    {
        public readonly HashSet<string> UsedGiftCodes = new HashSet<string>();
    }

    public partial class AccountStore
    {
        public void Remove(Account account)
        {
            accounts.Remove(account);
        }
    }

    public partial class GameServer
    {
        private Dictionary<string, Handler> SettingsHandlers()
        {
            return new Dictionary<string, Handler>
            {
                { "other.ProcessGiftCode", Player(ProcessGiftCode) },
                { "other.RemoveMyAccount", Player(RemoveMyAccount) },
                { "other.AddResources", Player((s, p) => s.Account.Credit(seed.CheatResources)) },
                { "other.UserActive", Any((s, p) => { }) },
            };
        }

        // {code} -> ProcessGiftCodeDone, or ProcessGiftCodeError {error_type: WRONG_CODE | ALREADY_USED}.
        private void ProcessGiftCode(Session s, ISFSObject p)
        {
            string code = (p.GetUtfString("code") ?? string.Empty).ToUpperInvariant();
            Reward reward;
            string error = !seed.GiftCodes.TryGetValue(code, out reward) ? "WRONG_CODE"
                : !s.Account.UsedGiftCodes.Add(code) ? "ALREADY_USED" : null;
            if (error != null)
            {
                ISFSObject reply = new SFSObject();
                reply.PutUtfString("error_type", error);
                s.Reply("other.ProcessGiftCodeError", reply);
                return;
            }
            s.Account.Credit(reward);
            s.Reply("other.ProcessGiftCodeDone", null);
        }

        // The account is gone: its login no longer signs in, so the client makes a new one.
        private void RemoveMyAccount(Session s, ISFSObject p)
        {
            Log("account " + s.Account.Info.Login + " removed");
            accounts.Remove(s.Account);
        }
    }
}
