// Stand-in for the game server: the leaderboard (other.GetNearPvP, other.GetXXX2, other.GetOnlinePlayers), the arena
// search and invites (pvp.*) and the social-network chips packs (billing.GetPremiumChipsProductsForSocialNetwork).
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Model;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class Seed
    {
        // Players of the colony that exist before anyone signs in (they make the leaderboard).
        public List<RatedPlayerSeed> RatedPlayers { get; set; } = new List<RatedPlayerSeed>();

        // billing.PremiumChipsProductsForSocialNetwork: the chips packs sold through the social network.
        public List<SocialProductSeed> SocialProducts { get; set; } = new List<SocialProductSeed>();

        // How long an arena invite waits for every member's answer, and the top list's length.
        public long PvPInviteTimeoutMs { get; set; } = 20000;
        public int TopPvPCount { get; set; } = 10;
    }

    public class RatedPlayerSeed
    {
        public string NickName { get; set; }
        public long PvpRating { get; set; }
        public long PvpBattleWins { get; set; }
        public long PvpBattleLosses { get; set; }
    }

    public class SocialProductSeed
    {
        public string ProductId { get; set; }
        public long? SocialnetProdId { get; set; }
        public int Price { get; set; }
    }

    public partial class AccountStore
    {
        public void AddRatedPlayers()
        {
            foreach (RatedPlayerSeed r in seed.RatedPlayers)
            {
                WarbotAccountDTO info = Create(null, null).Info;
                info.NickName = r.NickName;
                info.Awaked = true;
                info.PvpRating = r.PvpRating;
                info.PvpBattleWins = r.PvpBattleWins;
                info.PvpBattleLosses = r.PvpBattleLosses;
            }
        }

        // Best PvP rating first; equal ratings by age of the account.
        public List<Account> ByPvPRating()
        {
            return accounts.Where(a => a.Info.Awaked).OrderByDescending(a => a.Info.PvpRating).ThenBy(a => a.Id).ToList();
        }
    }

    public partial class GameServer
    {
        // An arena group: the players matched for one battle, until all accept or one rejects.
        private class PvPGroup
        {
            public long Id;
            public PvPBattleMode Mode;
            public long Started;
            public List<Session> Members = new List<Session>();
            public HashSet<Session> Accepted = new HashSet<Session>();
        }

        private readonly Dictionary<Session, NewPvPDTO> pvpSearches = new Dictionary<Session, NewPvPDTO>();
        private readonly List<PvPGroup> pvpGroups = new List<PvPGroup>();
        private long nextPvPId;

        private Dictionary<string, Handler> RatingHandlers()
        {
            accounts.AddRatedPlayers();
            return new Dictionary<string, Handler>
            {
                { "other.GetNearPvP", Player(GetNearPvP) },
                { "other.GetXXX2", Player(GetTopPvP) },
                { "other.GetOnlinePlayers", Player(GetOnlinePlayers) },
                { "billing.GetPremiumChipsProductsForSocialNetwork", Player(GetSocialProducts) },
                { "pvp.findBattle", Player(FindBattle) },
                { "pvp.searchAborted", Player((s, p) => LeaveSearch(s)) },
                { "pvp.accept", Player(AcceptBattle) },
                { "pvp.reject", Player(RejectBattle) },
                { "pvp.getPvPState", Player(GetPvPState) },
            };
        }

        private static SFSArray PvPInfos(IEnumerable<KeyValuePair<Account, int>> ranked)
        {
            var array = new SFSArray();
            foreach (var r in ranked)
            {
                WarbotAccountDTO a = r.Key.Info;
                array.AddByteArray(Bytes(WarbotAccountPvPInfoDTOTransformer.ToArray(new WarbotAccountPvPInfoDTO
                {
                    Id = a.Id, NickName = a.NickName, AvatarId = a.AvatarId, GlobalPvPRatingPosition = r.Value,
                    PvpRating = a.PvpRating, PvpMMR = a.PvpMMR, Rate = a.Rate,
                    PvpBattleWins = a.PvpBattleWins, PvpBattleLosses = a.PvpBattleLosses, PvpBattleDraw = a.PvpBattleDraw
                })));
            }
            return array;
        }

        // {accountId, count} -> {before, namesake, after}: up to count accounts ranked above the account, the
        // account itself, and up to count below it (positions from 1).
        private void GetNearPvP(Session s, ISFSObject p)
        {
            List<Account> ranked = accounts.ByPvPRating();
            int at = ranked.FindIndex(a => a.Id == p.GetLong("accountId"));
            int count = Math.Max(0, p.GetInt("count"));
            var numbered = ranked.Select((a, i) => new KeyValuePair<Account, int>(a, i + 1)).ToList();
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("before", PvPInfos(at < 0 ? numbered.Take(0) : numbered.Take(at).Skip(Math.Max(0, at - count))));
            reply.PutSFSArray("namesake", PvPInfos(at < 0 ? numbered.Take(0) : numbered.Skip(at).Take(1)));
            reply.PutSFSArray("after", PvPInfos(at < 0 ? numbered.Take(0) : numbered.Skip(at + 1).Take(count)));
            s.Reply("other.NearPvPAccounts", reply);
        }

        // {} -> {xxx: the best accounts by PvP rating}.
        private void GetTopPvP(Session s, ISFSObject p)
        {
            var top = accounts.ByPvPRating().Take(seed.TopPvPCount).Select((a, i) => new KeyValuePair<Account, int>(a, i + 1));
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("xxx", PvPInfos(top));
            s.Reply("other.XXX2Resp", reply);
        }

        // {} -> {playersOnline: sessions logged in to an account, playersInPvP: those searching or invited}.
        private void GetOnlinePlayers(Session s, ISFSObject p)
        {
            ISFSObject reply = new SFSObject();
            reply.PutLong("playersOnline", sessions.Count(x => x.Account != null));
            reply.PutLong("playersInPvP", sessions.Count(x => x.Account != null && pvpSearches.ContainsKey(x)));
            s.Reply("other.OnlinePlayers", reply);
        }

        private void GetSocialProducts(Session s, ISFSObject p)
        {
            var products = new SFSArray();
            foreach (SocialProductSeed sp in seed.SocialProducts)
            {
                ISFSObject o = new SFSObject();
                o.PutUtfString("productId", sp.ProductId);
                if (sp.SocialnetProdId.HasValue)
                    o.PutLong("socialnetProdId", sp.SocialnetProdId.Value);
                o.PutInt("price", sp.Price);
                products.AddSFSObject(o);
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("products", products);
            s.Reply("billing.PremiumChipsProductsForSocialNetwork", reply);
        }

        // {data: NewPvPDTO} -> findBattleDone, or findBattleError {error_type} without robots of the player's own
        // or a mode; then every group that the searches fill is invited.
        private void FindBattle(Session s, ISFSObject p)
        {
            NewPvPDTO search = NewPvPDTOTransformer.ToObject(p.GetByteArray("data").Bytes);
            Account a = Hangar(s);
            string error = search.BotsToPlay == null || search.BotsToPlay.Count == 0 ? "NO_WARBOTS"
                : search.BotsToPlay.Any(b => !a.Robots.Any(r => r.Warbot.Name == b.BotName)) ? "WRONG_WARBOT"
                : search.Modes == null || !search.Modes.Any(m => m.HasValue) ? "NO_MODE" : null;
            if (error != null)
            {
                ISFSObject e = new SFSObject();
                e.PutUtfString("error_type", error);
                s.Reply("pvp.findBattleError", e);
                return;
            }
            LeaveSearch(s);
            pvpSearches[s] = search;
            s.Reply("pvp.findBattleDone", null);
            MatchPvP();
        }

        private static int PlayersFor(PvPBattleMode mode)
        {
            switch (mode)
            {
                case PvPBattleMode.DUEL: return 2;
                case PvPBattleMode.FREE_FOR_ALL_3: return 3;
                case PvPBattleMode.TEAM_FIGHT_2X2:
                case PvPBattleMode.FREE_FOR_ALL_4: return 4;
                case PvPBattleMode.FREE_FOR_ALL_5: return 5;
                default: return 10;
            }
        }

        // Drops groups whose invite ran out, then groups the free searchers of one mode, oldest first.
        private void MatchPvP()
        {
            long now = DateTimeExt.ToUnixTime(DateTime.UtcNow);
            pvpGroups.RemoveAll(g => now - g.Started > seed.PvPInviteTimeoutMs);
            foreach (PvPBattleMode mode in Enum.GetValues(typeof(PvPBattleMode)))
            {
                List<Session> free = pvpSearches.Where(e => sessions.Contains(e.Key) && e.Value.Modes.Contains(mode)
                    && !pvpGroups.Any(g => g.Members.Contains(e.Key))).Select(e => e.Key).ToList();
                while (free.Count >= PlayersFor(mode))
                {
                    var group = new PvPGroup { Id = ++nextPvPId, Mode = mode, Started = now };
                    group.Members.AddRange(free.Take(PlayersFor(mode)));
                    free.RemoveRange(0, group.Members.Count);
                    pvpGroups.Add(group);
                    foreach (Session m in group.Members)
                    {
                        ISFSObject invite = new SFSObject();
                        invite.PutLong("groupId", group.Id);
                        invite.PutByte("type", 0);
                        invite.PutByte("mode", (byte)mode);
                        invite.PutLong("countdownStarted", now);
                        invite.PutLong("timeout", seed.PvPInviteTimeoutMs);
                        m.Reply("pvp.invite", invite);
                    }
                    Log("pvp group " + group.Id + " " + mode + ": " + string.Join(", ", group.Members));
                }
            }
        }

        private PvPGroup GroupOf(Session s, ISFSObject p)
        {
            return pvpGroups.Find(g => g.Id == p.GetLong("groupId") && g.Members.Contains(s));
        }

        // {groupId} -> accepted; when every member has accepted, the battle starts (PvpBattle.cs) and battleStarted
        // {missionId, missionType} goes to each.
        private void AcceptBattle(Session s, ISFSObject p)
        {
            PvPGroup group = GroupOf(s, p);
            if (group == null)
            {
                s.Reply("pvp.battleRejected", GroupReply(p.GetLong("groupId")));
                return;
            }
            group.Accepted.Add(s);
            s.Reply("pvp.accepted", GroupReply(group.Id));
            if (group.Accepted.Count < group.Members.Count)
                return;
            pvpGroups.Remove(group);
            long missionId = 100000 + group.Id;
            StartArena(missionId, group.Mode, group.Members, pvpSearches);
            var type = MissionTypeDto(PvPType(group.Mode));
            foreach (Session m in group.Members)
            {
                pvpSearches.Remove(m);
                ISFSObject started = new SFSObject();
                started.PutLong("missionId", missionId);
                started.PutByteArray("missionType", Bytes(MissionTypeDTOTransformer.ToArray(type)));
                m.Reply("pvp.battleStarted", started);
            }
            Log("pvp group " + group.Id + " -> mission " + missionId);
        }

        // {groupId}: the group breaks up (battleRejected to every member); the one who rejected stops searching.
        private void RejectBattle(Session s, ISFSObject p)
        {
            PvPGroup group = GroupOf(s, p);
            pvpSearches.Remove(s);
            if (group == null)
            {
                s.Reply("pvp.battleRejected", GroupReply(p.GetLong("groupId")));
                return;
            }
            BreakGroup(group);
            MatchPvP();
        }

        private void BreakGroup(PvPGroup group)
        {
            pvpGroups.Remove(group);
            foreach (Session m in group.Members)
                m.Reply("pvp.battleRejected", GroupReply(group.Id));
        }

        private void LeaveSearch(Session s)
        {
            pvpSearches.Remove(s);
            PvPGroup group = pvpGroups.Find(g => g.Members.Contains(s));
            if (group != null)
                BreakGroup(group);
        }

        // {} -> {states: one PvPState per mode the player searches}; none when not searching.
        private void GetPvPState(Session s, ISFSObject p)
        {
            var states = new SFSArray();
            NewPvPDTO search;
            if (pvpSearches.TryGetValue(s, out search))
            {
                foreach (PvPBattleMode? mode in search.Modes)
                {
                    var state = new PvPState { Mode = mode, Bots = search.BotsToPlay, Impacts = search.Impacts ?? new List<ImpactInfoDTO>() };
                    states.AddByteArray(Bytes(PvPStateTransformer.ToArray(state)));
                }
            }
            ISFSObject reply = new SFSObject();
            reply.PutSFSArray("states", states);
            s.Reply("pvp.pvpState", reply);
        }

        private static ISFSObject GroupReply(long groupId)
        {
            ISFSObject p = new SFSObject();
            p.PutLong("groupId", groupId);
            return p;
        }
    }
}
