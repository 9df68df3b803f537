// Stand-in for the game server: the extension request handlers, by request name. Each reply is
// computed from the request and the session's account; names and keys are those src/ waits for.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        private class Handler
        {
            public bool NeedsAccount;
            public Action<Session, ISFSObject> Run;
        }

        private readonly Dictionary<string, Handler> handlers;

        // Any logged-in session (a guest of WBSecurity too) / a session logged in to an account.
        private static Handler Any(Action<Session, ISFSObject> run) { return new Handler { Run = run }; }
        private static Handler Player(Action<Session, ISFSObject> run) { return new Handler { NeedsAccount = true, Run = run }; }

        private Dictionary<string, Handler> Handlers()
        {
            return new Dictionary<string, Handler>(BootHandlers().Concat(HangarHandlers()).Concat(RatingHandlers()).Concat(SettingsHandlers()).Concat(ProductionResearchHandlers()).Concat(MissionHandlers()))
            {
                { "security.CreateAccount", Any(CreateAccount) },
                { "security.Register", Player(Register) },
                { "other.GetServerInfo", Any(GetServerInfo) },
                { "other.GetVariable", Player(GetVariable) },
                { "other.DefineVariable", Player(DefineVariable) },
                { "player.GetInfo", Player(GetInfo) },
                { "player.GetDailyBonusInfo", Player(GetDailyBonusInfo) },
                { "hangar.GetStaticProperties", Player(GetStaticProperties) },
                // The keep-alive of Connection.SendImAliveRequest: no reply.
                { "other.ImAlive", Any((s, p) => { }) },
            };
        }

        // The transformers hand out buffers from a shared ring: copy before the next encoding.
        private static ByteArray Bytes(byte[] pooled)
        {
            return new ByteArray((byte[])pooled.Clone());
        }

        private static ISFSObject Error(string type)
        {
            ISFSObject p = new SFSObject();
            p.PutUtfString("type", type);
            return p;
        }

        // {} for a generated login and password hash, or {login, passwordHash}.
        private void CreateAccount(Session s, ISFSObject p)
        {
            string login = p.GetUtfString("login");
            if (login != null && (login.Trim().Length == 0 || login.Length > 50))
            {
                s.Reply("security.CreateAccountError", Error("INVALID_LOGIN"));
                return;
            }
            Account account = accounts.Create(login, p.GetUtfString("passwordHash"));
            if (account == null)
            {
                s.Reply("security.CreateAccountError", Error("LOGIN_EXISTS"));
                return;
            }
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("info", Bytes(WarbotAccountDTOTransformer.ToArray(account.Info)));
            s.Reply("security.AccountCreated", reply);
        }

        // {email, passwordHash}: the account then logs in with either its login or the e-mail, and this hash.
        private void Register(Session s, ISFSObject p)
        {
            string email = p.GetUtfString("email");
            string hash = p.GetUtfString("passwordHash");
            Account other = email == null ? null : accounts.Find(email);
            string error = null;
            if (string.IsNullOrEmpty(email) || email.Length > 50 || email.IndexOf('@') < 1)
                error = "INVALID_EMAIL";
            else if (string.IsNullOrEmpty(hash) || hash.Length > 100)
                error = "INVALID_PASSWORD";
            else if (other != null && other != s.Account)
                error = "EMAIL_EXISTS";
            if (error != null)
            {
                s.Reply("security.RegisterError", Error(error));
                return;
            }
            s.Account.Info.Email = email;
            s.Account.Info.PasswordHash = hash;
            s.Reply("security.RegisterDone", null);
        }

        // {imei}: isPrivileged only for a device the data file lists.
        private void GetServerInfo(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutBool("isProduction", seed.IsProduction);
            reply.PutLong("now", DateTimeExt.ToUnixTime(DateTime.UtcNow));
            reply.PutInt("version", seed.Version);
            reply.PutBool("isPrivileged", seed.PrivilegedDevices.Contains(p.GetUtfString("imei") ?? string.Empty));
            s.Reply("other.ServerInfo", reply);
        }

        // {varName} -> {varName, varValue (absent when unset)}.
        private void GetVariable(Session s, ISFSObject p)
        {
            string name = p.GetUtfString("varName") ?? string.Empty;
            string value;
            ISFSObject reply = new SFSObject();
            reply.PutUtfString("varName", name);
            if (s.Account.Variables.TryGetValue(name, out value))
                reply.PutUtfString("varValue", value);
            s.Reply("other.VariableValue", reply);
        }

        // {varName, varValue}: a null value unsets the variable. -> {varName, varValue (absent when unset)}.
        private void DefineVariable(Session s, ISFSObject p)
        {
            string name = p.GetUtfString("varName") ?? string.Empty;
            string value = p.GetUtfString("varValue");
            ISFSObject reply = new SFSObject();
            reply.PutUtfString("varName", name);
            if (value == null)
                s.Account.Variables.Remove(name);
            else
            {
                s.Account.Variables[name] = value;
                reply.PutUtfString("varValue", value);
            }
            s.Reply("other.VariableDefined", reply);
        }

        private void GetInfo(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("info", Bytes(WarbotAccountDTOTransformer.ToArray(s.Account.Info)));
            reply.PutLong("maxNanoBots", s.Account.MaxNanoBots);
            s.Reply("player.Info", reply);
        }

        // The first request of a UTC day gives the day of the run of daily logins (1 after a missed
        // day, wrapping after the data file's last day) and credits its reward; later ones that day give 0.
        private void GetDailyBonusInfo(Session s, ISFSObject p)
        {
            Account a = s.Account;
            DateTime today = DateTime.UtcNow.Date;
            int day = 0;
            if (seed.DailyBonus.Count > 0 && a.LastBonusDay != today)
            {
                day = a.LastBonusDay == today.AddDays(-1) ? a.BonusDay % seed.DailyBonus.Count + 1 : 1;
                a.LastBonusDay = today;
                a.BonusDay = day;
                a.Credit(seed.DailyBonus[day - 1]);
            }
            ISFSObject reply = new SFSObject();
            reply.PutInt("dayNumber", day);
            s.Reply("player.DailyBonusInfo", reply);
        }
    }
}
