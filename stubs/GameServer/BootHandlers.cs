// Stand-in for the game server: the handlers of the requests that the boot path sends after login
// (preloading chain, character creation, Bridge with its header), with the account and data file parts they use.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // store.ProductsList: the products of the chips store (StoreService).
        public List<StoreProductSeed> StoreProducts { get; set; } = new List<StoreProductSeed>();

        // billing.PremiumChipsProducts: the chips packs sold through the platform store.
        public List<PremiumChipsProduct> PremiumChipsProducts { get; set; } = new List<PremiumChipsProduct>();
    }

    // A store product: the keys of store.ProductsList; the unset ones are left out of the reply.
    public class StoreProductSeed
    {
        public string Id { get; set; }
        public long Price { get; set; }
        public long? Ore { get; set; }
        public long? Gas { get; set; }
        public int? StoreCellsGrow { get; set; }
        public List<string> SchemesIds { get; set; }
        public List<string> ModulesIds { get; set; }
        public List<StoreImpactSeed> Impacts { get; set; }
    }

    public class StoreImpactSeed
    {
        public string Id { get; set; }
        public long Count { get; set; }
    }

    public partial class Account
    {
        // Missions the account takes part in, and those it finished (newest last); a battle adds to them.
        public List<CurrentMissionDTO> CurrentMissions = new List<CurrentMissionDTO>();
        public List<FinishedMissionDTO> FinishedMissions = new List<FinishedMissionDTO>();
        // Ids of current missions that are closed to joining (additionalMissionInfo "closed").
        public HashSet<long> ClosedMissions = new HashSet<long>();
    }

    public partial class AccountStore
    {
        // By nickname, ignoring case.
        public Account FindByNick(string nick)
        {
            return accounts.Find(a => string.Equals(a.Info.NickName, nick, StringComparison.OrdinalIgnoreCase));
        }
    }

    public partial class GameServer
    {
        // The longest name CreateCharacter accepts.
        private const int MaxNickLength = 12;

        private Dictionary<string, Handler> BootHandlers()
        {
            return new Dictionary<string, Handler>
            {
                { "mission.GetMissions", Player(GetMissions) },
                // MissionService sends it with no reply expected.
                { "mission.CancelTutorialMission", Player(CancelTutorialMission) },
                { "terminal.GetCompletedMissions", Player(GetCompletedMissions) },
                { "store.GetProductsList", Player(GetProductsList) },
                { "billing.GetPremiumChipsProducts", Player(GetPremiumChipsProducts) },
                { "security.UserWakeUp", Player(UserWakeUp) },
                { "security.GetMyAccountInfo", Player(GetMyAccountInfo) },
                // SendLogFromServer / OtherService.SendLog: logged, no reply.
                { "other.Log", Any((s, p) => Log(s + " client log: " + p.GetUtfString("message"))) },
            };
        }

        // {lastCount} -> {currentMissions, finishedMissions (arrays of CurrentMissionDTO / FinishedMissionDTO bytes),
        // additionalMissionInfo [{mid, closed}], gasCount, oreCount, nanoBotsCount}: at most lastCount missions,
        // the current ones first, then the newest finished ones.
        private void GetMissions(Session s, ISFSObject p)
        {
            Account a = s.Account;
            int count = Math.Max(0, p.GetInt("lastCount"));
            var current = new SFSArray();
            var info = new SFSArray();
            foreach (CurrentMissionDTO m in a.CurrentMissions.AsEnumerable().Reverse().Take(count))
            {
                current.AddByteArray(Bytes(CurrentMissionDTOTransformer.ToArray(m)));
                ISFSObject extra = new SFSObject();
                extra.PutLong("mid", m.MissionId ?? 0);
                extra.PutBool("closed", a.ClosedMissions.Contains(m.MissionId ?? 0));
                info.AddSFSObject(extra);
            }
            var finished = new SFSArray();
            foreach (FinishedMissionDTO m in a.FinishedMissions.AsEnumerable().Reverse().Take(count - current.Count))
                finished.AddByteArray(Bytes(FinishedMissionDTOTransformer.ToArray(m)));
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("currentMissions", current);
            reply.PutSFSArray("finishedMissions", finished);
            reply.PutSFSArray("additionalMissionInfo", info);
            reply.PutLong("gasCount", a.Info.GasCount);
            reply.PutLong("oreCount", a.Info.OreCount);
            reply.PutLong("nanoBotsCount", a.Info.NanoBotUnitsCount);
            s.Reply("mission.Missions", reply);
        }

        // {missionId}: drops the account's current mission of that id when it is a tutorial (or untyped) one.
        private void CancelTutorialMission(Session s, ISFSObject p)
        {
            long id = p.GetLong("missionId");
            int removed = s.Account.CurrentMissions.RemoveAll(m => m.MissionId == id
                && (m.MissionTypeKind == MissionTypeKind.TUTORIAL || m.MissionTypeKind == MissionTypeKind.NONE));
            s.Account.ClosedMissions.Remove(id);
            Log(s + " mission " + id + (removed > 0 ? " cancelled" : " not cancelled: no such tutorial mission"));
        }

        // {} -> {missions: the ids of the mission types the account has completed}.
        private void GetCompletedMissions(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutUtfStringArray("missions", s.Account.FinishedMissions
                .Where(m => m.Completed && m.MissionTypeId != null).Select(m => m.MissionTypeId).Distinct().ToArray());
            s.Reply("terminal.CompletedMissions", reply);
        }

        // {} -> {products: [{id, price, ore?, gas?, storeCellsGrow?, schemesIds?, modulesIds?, impacts?[{id, count}]}]}.
        private void GetProductsList(Session s, ISFSObject p)
        {
            var products = new SFSArray();
            foreach (StoreProductSeed sp in seed.StoreProducts)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("id", sp.Id);
                o.PutLong("price", sp.Price);
                if (sp.Ore.HasValue)
                    o.PutLong("ore", sp.Ore.Value);
                if (sp.Gas.HasValue)
                    o.PutLong("gas", sp.Gas.Value);
                if (sp.StoreCellsGrow.HasValue)
                    o.PutInt("storeCellsGrow", sp.StoreCellsGrow.Value);
                if (sp.SchemesIds != null)
                    o.PutUtfStringArray("schemesIds", sp.SchemesIds.ToArray());
                if (sp.ModulesIds != null)
                    o.PutUtfStringArray("modulesIds", sp.ModulesIds.ToArray());
                if (sp.Impacts != null)
                {
                    var impacts = new SFSArray();
                    foreach (StoreImpactSeed i in sp.Impacts)
                    {
                        ISFSObject io = new SFSObject();
                        io.PutUtfString("id", i.Id);
                        io.PutLong("count", i.Count);
                        impacts.AddSFSObject(io);
                    }
                    o.PutSFSArray("impacts", impacts);
                }
                products.AddSFSObject(o);
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("products", products);
            s.Reply("store.ProductsList", reply);
        }

        // {} -> {products: array of PremiumChipsProduct bytes}.
        private void GetPremiumChipsProducts(Session s, ISFSObject p)
        {
            var products = new SFSArray();
            foreach (PremiumChipsProduct product in seed.PremiumChipsProducts)
                products.AddByteArray(Bytes(PremiumChipsProductTransformer.ToArray(product)));
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("products", products);
            s.Reply("billing.PremiumChipsProducts", reply);
        }

        // {userNick, userSex (0 male, 1 female), userAvatarId}: the account gets its character and is awaked.
        // A blank or too long nick -> INVALID_NICK, another account's nick -> NICK_EXISTS, another sex -> INVALID_SEX.
        private void UserWakeUp(Session s, ISFSObject p)
        {
            string nick = p.GetUtfString("userNick");
            byte sex = p.GetByte("userSex");
            Account other = nick == null ? null : accounts.FindByNick(nick);
            string error = null;
            if (string.IsNullOrWhiteSpace(nick) || nick.Length > MaxNickLength)
                error = "INVALID_NICK";
            else if (other != null && other != s.Account)
                error = "NICK_EXISTS";
            else if (sex > (byte)Sex.FEMALE)
                error = "INVALID_SEX";
            if (error != null)
            {
                s.Reply("security.UserWakeUpChangeError", Error(error));
                return;
            }
            WarbotAccountDTO info = s.Account.Info;
            info.NickName = nick;
            info.Sex = (Sex)sex;
            info.AvatarId = p.GetUtfString("userAvatarId");
            info.Awaked = true;
            s.Reply("security.UserWakeUpChanged", null);
        }

        // {} -> {info: WarbotAccountDTO bytes}.
        private void GetMyAccountInfo(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutByteArray("info", Bytes(WarbotAccountDTOTransformer.ToArray(s.Account.Info)));
            s.Reply("security.MyAccountInfo", reply);
        }
    }
}
