/*
 * Drives the game program through text scripts passed to Player.Run, one command per line (wait,
 * click, type, screen, quit), and asserts on the log string it returns. Each test first creates a
 * fresh character through Start, which uses a random nick unless one is given, so runs do not
 * clash on the shared server of the "Server" collection. Two-player cases run two programs at
 * once, through RunTogether or a Task, and then check each log. Logs are often cut at "> screen"
 * markers to look at one moment of the run.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Warbots.Tests
{
    // Shop, Rating (leaderboard and arena) and Chat, run from the start as a player would.
    [Collection("Server")]
    public class ShopRatingChatTests
    {
        /// <summary>
        /// The {0} slot takes the nick; the script ends one second after the Bridge location
        /// appears, so every appended script starts from there.
        /// </summary>
        private const string NewCharacter = "wait CreateCharacter\ntype Input {0}\nclick CreateButton\nwait Bridge\nwait 1\n";

        // Robot and duel chosen, search started.
        private const string Search = "click ArenaButton\nwait Rating\nwait 2\nclick BaseToWarbotsButton/0\nwait 1\nclick DialogWarBotNew/WbPanel/prefab(Clone)\n"
            + "click InWarehouseButton\nclick WbPanel/PrefabTypeGame(Clone)[1]\nclick AcceptButton\n";

        /// <summary>
        /// With no nick this gives "P" plus the first 8 hex digits of a new GUID, e.g. "P3f2a9c1b",
        /// which is the form the rating test matches on a table row.
        /// </summary>
        private static string Start(string nick = null)
        {
            return string.Format(NewCharacter, nick ?? "P" + Guid.NewGuid().ToString("N").Substring(0, 8));
        }

        private static string[] RunTogether(string first, string second)
        {
            // Both programs start before either Result is read. Blocking on a.Result leaves b
            // running, so the two searches overlap, which the arena pairing needs.
            Task<string> a = Task.Run(() => Player.Run(first));
            Task<string> b = Task.Run(() => Player.Run(second));
            return new[] { a.Result, b.Result };
        }

        [Fact]
        public void BuyingForChipsChangesTheHeaderAndTooDearShowsTheChipsMessage()
        {
            // The Resources purchase comes first and its header is captured by the first screen;
            // the Expansion item is then bought to trigger the not-enough-chips message.
            string log = Player.Run(Start() + "click ShopButton\nwait Shop\nwait 1\nclick ContentItems/Resources\nwait 1\nclick ButtonBuy\nwait 1\n"
                + "click PositiveBtn\nwait 2\nscreen\nclick ContentItems/Expansion\nwait 1\nclick PrefabShopItem(Clone)[1]/ButtonBuy\nwait 1\nclick PositiveBtn\nwait 2\nscreen\nquit\n");
            Assert.Contains("MainPlayerStatsController/Gold: label \"40\"", log);
            Assert.Contains("MainPlayerStatsController/Ore: label \"1500\"", log);
            Assert.Contains("GameMessageResourcesController/Label: label \"Not enough chips\"", log);
        }

        [Fact]
        public void TheCashTabShowsThatBillingIsUnavailable()
        {
            string log = Player.Run(Start() + "click ShopButton\nwait Shop\nwait 2\nscreen\nquit\n");
            Assert.Contains("Error: can NOT payment : Billing is not supported on this device", log);
            Assert.Contains("StoreController/ShopLabel: label \"Purchases are not available on this device\"", log);
            Assert.Contains("/ButtonLabel: label \"Watch an ad\"", log);
            Assert.Contains("PrefabShopItem(Clone)[2]/Label: label \"Offers\"", log);
            Assert.DoesNotContain("ProcessGooglePurchase", log);
        }

        [Fact]
        public void RatingListsPlayersAroundThePlayerAndWhoIsOnline()
        {
            string log = Player.Run(Start() + "click ArenaButton\nwait Rating\nwait 6\nclick PlayersRatingButton\nwait 1\nscreen\nquit\n");
            Assert.Contains("UiTable/  001/NamePlayer: label", log);
            Assert.Matches("UiTable/  007/NamePlayer: label \"P[0-9a-f]{8}\"", log);
            // The online count must be at least 1, because this player is online, while PvP must
            // be 0. The square brackets in the label text are escaped for the regex.
            Assert.Matches(new Regex("StateOnlineRating: label \"\\[4dab9b\\]Online: \\[ffffff\\][1-9][0-9]*, \\[4dab9b\\]PvP: \\[ffffff\\]0\""), log);
        }

        [Fact]
        public void TwoPlayersSearchingTheArenaAreInvitedAndAcceptingStartsTheBattleForBoth()
        {
            string[] nicks = { "A" + Guid.NewGuid().ToString("N").Substring(0, 8), "B" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            // Both players get the same script; each waits 8 seconds for the invite before
            // accepting.
            string script = Search + "wait 8\nscreen\nclick Accept\nwait Battle\nwait 3\nscreen\nquit\n";
            foreach (string log in RunTogether(Start(nicks[0]) + script, Start(nicks[1]) + script))
            {
                Assert.Contains("/text: label \"Invite to PvP\"", log);
                // Only the last screen, taken after Battle appears, is checked, so each log must
                // show the HUD name of both robots, nick plus "-1".
                string battle = log.Substring(log.LastIndexOf("> screen"));
                // The HUDs of both players' robots.
                foreach (string nick in nicks)
                    Assert.Matches("HudGo: bars health \\d+/460\r?\nWBHUDText\\(Clone\\)/HudGo/Name: label \"" + nick + "-1\"", battle);
            }
        }

        [Fact]
        public void ASingleArenaSearchCanBeAborted()
        {
            // The second robot (Scout, built in the hangar first), "Free for all, 3" looked at, then team 2x2 chosen and searched.
            string search = "click HangarButton\nwait Hangar\nwait 2\n" + Player.BuildScout + Search.Replace("prefab(Clone)\n", "prefab(Clone)[2]\n")
                .Replace("click WbPanel/PrefabTypeGame(Clone)[1]\n", "click WbPanel/PrefabTypeGame(Clone)[2]\nscreen\nclick WbPanel/PrefabTypeGame(Clone)[6]\n");
            // Both replaced fragments must occur in Search, or the script silently stays
            // unchanged.
            string log = Player.Run(Start() + search + "wait 3\nscreen\nclick ArenaController/CancelButton\nwait 2\nscreen\nquit\n");
            Assert.Contains("LabelArenaText: label \"Three robots, each for itself\"", log);
            Assert.Contains("BaseToWarbotsButton/0[2]/Name: label \"SCOUT\"", log);
            Assert.Contains("PvPBattleMode := TEAM_FIGHT_2X2", log);
            // Splits the log at the cancel click. If the click is missing, IndexOf gives -1 and
            // Substring throws, which fails the test.
            int cancel = log.IndexOf("click RatingMainController/ArenaController/CancelButton");
            Assert.Contains("/time: label \"Searching for an opponent", log.Substring(0, cancel));
            // After cancelling, the Accept button is listed again, showing the search panel has
            // returned.
            Assert.Contains("ArenaController/AcceptButton: button", log.Substring(cancel));
            Assert.DoesNotContain("Invite to PvP", log);
        }

        [Fact]
        public void AChatMessageShowsInTheOtherProgramAndAnEmptyOneIsNotSent()
        {
            string text = "hello " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string nick = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The sender chose the language room in the settings before a restart.
            string home = Player.NewHome();
            // This run only saves the room choice into home and quits. The second run reuses that
            // home without Start, so it begins at the Bridge with the existing character.
            Player.Run(Start(nick) + "click SettingButton\nwait 1\nclick SettingChat\nwait 1\nclick StatusBarChatRoomSelector\nwait 1\n"
                + "click StatusBarChatRoomSelector/Panel/Item #0\nclick SettingChatPanelController/AcceptBtn\nwait 1\nquit\n", home);
            // SendButton is clicked once before any text is typed. This empty send must not
            // produce a message, so only one "Send Message := " is expected.
            Task<string> sender = Task.Run(() => Player.Run("wait Bridge\nwait 6\nclick ChatButton\nwait 3\nclick SendButton\ntype InputMessage " + text
                + "\nclick SendButton\nwait 2\nquit\n", home));
            string receiver = Player.Run(Start() + "click ChatButton\nwait 3\nclick PrefabButton(Clone)[2]\nwait 12\nscreen\nclick ChatButton\nwait 1\nscreen\nquit\n");
            Assert.Single(Regex.Matches(sender.Result, "Send Message := "));
            Assert.Contains("roomId := language_room_en", sender.Result);
            // screens[0] is the part before the first screen, screens[1] is with the chat open
            // after the 12-second wait, and screens[2] is after the chat is closed again.
            string[] screens = receiver.Split("> screen");
            Assert.Matches("ChatMessagePrefab\\(Clone\\)[^ ]*/Label: label .*\\[66c8be\\]" + nick + ":\\[-\\] \\[ffffff\\]" + text + "\"", screens[1]);
            // The location is hidden while the chat is open.
            Assert.DoesNotContain("BridgeController/", screens[1]);
            Assert.Contains("BridgeController/UserInfo", screens[2]);
        }
    }
}
