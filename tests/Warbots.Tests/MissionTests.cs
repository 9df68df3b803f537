/*
 * Plays a new player through the mission cycle with scripted runs and checks the client log and,
 * where needed, the server's log lines. Start fills ToTerminal with a nick and, for scripts that
 * begin with ToBattleWithScout, a detour from the Bridge through the hangar that builds Scout; it
 * then appends the test's own steps. ToBattle and its two-robot variant carry a run from Terminal
 * into Battle. RunLogging and the idle test listen to GameServer.Logged only while Player.Run
 * executes. Most tests cut the log at "> screen" or at a level load and assert on that piece.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

namespace Warbots.Tests
{
    // The mission cycle from the program's start: Terminal, preparation, battle, result.
    [Collection("Server")]
    public class MissionTests
    {
        // A new player on Terminal with the farm mission selected.
        private const string ToTerminal = "wait CreateCharacter\ntype Input {0}\nclick CreateButton\nwait Bridge\nwait 2\n{1}"
            + "click TerminalButton\nwait Terminal\nwait 2\nclick _0_A_  000\nwait 1\n";

        // The account's robot and one energy cartridge picked, the mission started.
        private const string ToBattle = "click AcceptSelectedMissionBtn\nwait MissionPreparation\nwait 2\nclick 0[1]\nwait 1\n"
            + "click prefab(Clone)\nclick InWarehouseButton\nwait 1\n"
            + "click PreparationMissionController/0[2]\nwait 1\nclick PrefabPreparationMissionImpact(Clone)[2]/ButtonPlus\nclick SelectButton\nwait 1\n"
            + "click StartMissionButton\nwait Battle\n";

        private readonly ServerFixture fixture;

        public MissionTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        // Both robots picked, once "Scout" is built in the hangar on the way to Terminal.
        private static readonly string ToBattleWithScout = ToBattle.Replace("click prefab(Clone)\n", "click prefab(Clone)[1]\nclick prefab(Clone)[2]\n");

        /// <summary>
        /// Only a script that starts with ToBattleWithScout gets the Scout detour, and a plain
        /// ToBattle script does not match. The test's steps are appended after formatting, so
        /// braces in them are never read as format items. A test that passes its own nick can
        /// address the account's robot as nick-1.
        /// </summary>
        private static string Start(string more, string nick = null)
        {
            return string.Format(ToTerminal, nick ?? "P" + Guid.NewGuid().ToString("N").Substring(0, 8),
                more.StartsWith(ToBattleWithScout) ? "click HangarButton\nwait Hangar\nwait 2\n" + Player.BuildScout : "") + more;
        }

        // Runs the script, keeping the server's log lines of the run.
        private static string RunLogging(string script, ConcurrentQueue<string> lines)
        {
            // The handler is removed in finally even when Player.Run throws, so server lines from
            // later tests never reach this queue.
            Action<string> sink = lines.Enqueue;
            GameServer.Logged += sink;
            try
            {
                return Player.Run(script);
            }
            finally
            {
                GameServer.Logged -= sink;
            }
        }

        [Fact]
        public void TerminalListsTheMissionsAndShowsTheSelectedOnesDetails()
        {
            // This takes one dump on Terminal with the farm mission selected, and the asserts
            // search the whole log.
            string log = Player.Run(Start("screen\nquit\n"));
            Assert.Contains("_0_A_  000/Farm: label \"[ffffff]Beetles in the desert[-]\"", log);
            Assert.Contains("_3_D_  000/Story: label \"[ff0000]Ice and beetles[-]\"", log);
            Assert.Contains("MissionDetail/Title: label \"BEETLES IN THE DESERT\"", log);
            Assert.Contains("MissionDetail/MissionBrief: label \"[66C8BE]Mission type:[-] [FFD200]farming[-]", log);
            Assert.Contains("[66C8BE]Reward:[-] 100 gas, 150 ore, 200 silver", log);
            Assert.Contains("MissionDetail/MissionDescription: label \"Beetles stop the mining near the old tower. Clear the area.\\n\\n\\nDestroy 3 beetles\"", log);
        }

        // The robots hold, then collect the map's drop, power-up and ore point, then attack with the map's objects first.
        [Fact]
        public void TwoRobotsAndABoosterGoToBattleWhereHealthTasksAndTheMapsObjectsChangeOverTheTicks()
        {
            // The first dump comes after 2 s on the default Hold task and the second after 5 s of
            // Collect. The third comes after DType1 is clicked and Attack runs for 5 s.
            string log = Player.Run(Start(ToBattleWithScout + "wait 2\nscreen\nclick TaskTable/Collect\nwait 5\nscreen\n"
                + "click PriorityTable/DType1\nclick TaskTable/Attack\nwait 5\nscreen\nquit\n"));
            Assert.Contains("Loaded level 'Battle'", log);
            Assert.Contains("WBHUDText(Clone)/HudGo/Name: label \"Scout\"", log);
            // Each match is a HUD line ending in health N/460 that is directly followed by Scout's
            // name label, so Scout's health is read once per dump. The three dumps give three
            // values: full at the first and lower by the third.
            List<string> health = Regex.Matches(log, @"HudGo: (?:hud ""[^""]*"", )*bars health (\d+)/460\r?\nWBHUDText\(Clone\)/HudGo/Name: label ""Scout""")
                .Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(3, health.Count);
            Assert.Equal("460", health[0]);
            Assert.True(int.Parse(health[2]) < 460, "Scout's health after the natives closed in: " + health[2]);
            // Splitting on "> screen" puts the first dump at screens[1].
            string[] screens = log.Split("> screen");
            const string Awacs = "CreateScene/AwacsManagement/";
            Assert.Contains(Awacs + "TaskTable/Attack/Background: sprite \"task_attack\"", screens[1]);
            Assert.Contains(Awacs + "TaskTable/Collect/Background: sprite \"task_collect\"", screens[1]);
            Assert.Contains(Awacs + "TaskTable/Hold/CheckSprite", screens[1]);
            Assert.Contains(Awacs + "PriorityTable/DType0/Background: sprite \"danger_enemy_bot\"", screens[1]);
            Assert.Contains(Awacs + "PriorityTable/DType1/Background: sprite \"danger_object\"", screens[1]);
            // Before collecting, the map has a Watchtower and no rig HUD.
            Assert.Contains("CONHUDText(Clone)/HudGo/Name: label \"Watchtower\"", screens[1]);
            Assert.DoesNotContain("RIGHUDText", screens[1]);
            // Collecting: the drop and the power-up are taken, a rig stands on the ore point.
            Assert.Contains(Awacs + "TaskTable/Collect/CheckSprite", screens[2]);
            Assert.DoesNotContain(Awacs + "TaskTable/Hold/CheckSprite", screens[2]);
            Assert.Contains("Audio: play 'pick_up' on smallchest(Clone)", log);
            Assert.Contains("Audio: play 'pick_up' on Icon(Clone)", log);
            Assert.Contains("RIGHUDText(Clone)/HudGo: bars health", screens[2]);
            // Attacking the map's objects first: the tower falls and its danger type leaves the list.
            Assert.Contains(Awacs + "TaskTable/Attack/CheckSprite", screens[3]);
            Assert.DoesNotContain("Watchtower", screens[3]);
            Assert.DoesNotContain("PriorityTable/DType1", screens[3]);
        }

        [Fact]
        public void TheMissionEndsAndItsResultIsCreditedToTheHeader()
        {
            string log = Player.Run(Start(ToBattleWithScout + "wait MissionResult\nwait 3\nscreen\nclick ButtonClose\nwait 3\nscreen\n"
                + "click ArenaButton\nwait Rating\nwait 2\nscreen\nquit\n"), seconds: 150);
            Match ore = Regex.Match(log, @"MissionResultController/MissionOre: label ""(\d+)""");
            Assert.True(ore.Success, "the result screen's ore");
            Assert.Contains("MissionResultController/MissionResultTitle: label \"[00ffee]Mission completed[-]\"", log);
            Assert.Contains("MissionResultController/MissionEnemy: label \"3/3\"", log);
            Assert.Matches(@"maxstar := [1-3]", log);
            // 3 natives at 10 ore each and the mission's 150 ore, credited to the account and shown in the header.
            Assert.Equal("180", ore.Groups[1].Value);
            // The 1180 is a new account's 1000 ore, as read in the warehouse recycle test, plus
            // the 180 credited.
            Assert.Contains("MainPlayerStatsController/Ore: label \"1180\"", log);
            // The three stars raise the score and the PvE rating; the box they earn holds the mission's module.
            Assert.Contains("MissionResultController/WbPanel/Prefab(Clone)/Image: sprite \"gun_t1_mgun\"", log);
            Assert.Contains("MainPlayerStatsController/Score: label \"3\"", log);
            // The log is cut at the Rating level's load so the PvE rating is read from that level
            // and not from an earlier header.
            string rating = log.Substring(log.IndexOf("Loaded level 'Rating'"));
            Assert.Contains("MainPlayerStatsController/PvERating: label \"3\"", rating);
        }

        [Fact]
        public void AVisitPointTappedOnTheBigMapIsAcceptedAndTheRobotsReachItInTheFormationSent()
        {
            var lines = new ConcurrentQueue<string>();
            // The formation screen's fourth hex is tapped, then the big minimap's pre-visit point
            // is sent. Dumps follow at once and again after 10 s.
            string log = RunLogging(Start(ToBattleWithScout + "wait 2\nclick FormationButton\nwait 1\nclick PrefabHex(Clone)[4]\nwait 0.5\nscreen\nclick ControllerFormation/ButtonAccept\n"
                + "click MiniMap\nwait 1\nclick MiniMapBig\nwait 1\nclick PreVisitPoint\nwait 1\nscreen\nwait 10\nscreen\nquit\n"), lines);
            // The default shape's cells 3 and 4 (Resources/Game/Information/FormationWarbotsXML.xml), two cells of 4 units apart.
            List<Match> places = lines.Select(l => Regex.Match(l, @"mission \d+: (\S+) takes its place \(([-\d.]+), ([-\d.]+)\)")).Where(m => m.Success).ToList();
            // The last matching lines are used, so any earlier place lines from the run are
            // skipped.
            Match first = places.Last(m => m.Groups[1].Value != "Scout");
            Match second = places.Last(m => m.Groups[1].Value == "Scout");
            // The third argument is xUnit's decimal precision, so the x gap must round to 8.00,
            // matching the sent formation's -12 and -4. The y values must be the same text.
            Assert.Equal(8, double.Parse(second.Groups[2].Value, CultureInfo.InvariantCulture) - double.Parse(first.Groups[2].Value, CultureInfo.InvariantCulture), 2);
            Assert.Equal(second.Groups[3].Value, first.Groups[3].Value);
            // The first robot's hex, tapped without a drag, still holds it and the formation sent keeps it in cell 3.
            Assert.Contains(lines, l => Regex.IsMatch(l, @"formation \S+ \(-12, 0\), Scout \(-4, 0\)$"));
            string[] screens = log.Split("> screen");
            // The tapped hex is numbered 1, there is no hex [11] in the dump, and the client
            // logged the pre-visit point being set.
            Assert.Contains("BasePointHex/PrefabHex(Clone)[4]/Number: label \"1\"", screens[1]);
            Assert.DoesNotContain("PrefabHex(Clone)[11]", screens[1]);
            Assert.Contains("SET PREVISITPOINT ACTIVE", screens[1]);
            Assert.Contains("MarkersControl/PrefabVisitpoint(Clone): button", screens[2]);
            // After 10 s, the battle screen has no visit-point marker left.
            Assert.Contains("BattleGuiController/LabelTime", screens[3]);
            Assert.DoesNotContain("PrefabVisitpoint(Clone)", screens[3]);
        }

        [Fact]
        public void AnEnergyCartridgeUsedOnARobotRestoresItsHealth()
        {
            // The nick is made here so the script can click the account's robot, named nick-1, in
            // the group panel.
            string nick = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string log = Player.Run(Start(ToBattleWithScout + "wait 3\nclick ImpactControl/2\nwait 1\nclick GroupContainer/" + nick + "-1\nwait 2\nscreen\nquit\n", nick));
            // The +40 text sits on the same HUD line as that robot's health bar, just before its
            // name label. The cartridge's ReloadLabel appears afterwards.
            Assert.Matches(@"HudGo: hud ""\+40"", (?:hud ""[^""]*"", )*bars health \d+/460\r?\nWBHUDText\(Clone\)/HudGo/Name: label """ + nick + @"-1""", log);
            Assert.Contains("CreateScene/ImpactControl/2/ReloadLabel: label", log);
        }

        [Fact]
        public void LeavingABattleThroughTheExitMenuReturnsToTerminalWhereMyMissionsListIt()
        {
            // A first mission evacuated (failed), a second one left running: my missions list both, and the second row opens its result.
            string evacuated = "wait 2\nclick ControllerExitMenu/Background\nwait 1\nclick BattleGuiController/TeleportButton\nwait MissionResult\nwait 1\n"
                + "click ButtonClose\nwait Terminal\nwait 2\nclick _0_A_  000\nwait 1\n";
            // The evacuated run ends back on Terminal with the farm mission selected again, so
            // ToBattle can follow it directly.
            string log = Player.Run(Start(ToBattle + evacuated + ToBattle + "wait 3\nclick ControllerExitMenu/Background\nwait 1\nclick BattleGuiController/TerminalButton\nwait Terminal\nwait 2\nscreen\n"
                + "wait 11\nclick PrefabMissionInfoController(Clone)[2]\nwait MissionResult\nwait 2\nscreen\nquit\n"));
            // The log is cut at the last Terminal load, the one reached through the exit menu's
            // TerminalButton.
            string terminal = log.Substring(log.LastIndexOf("Loaded level 'Terminal'"));
            Assert.Contains("PrefabMissionInfoController(Clone)[1]/CountNameMission: label \"Beetles in the desert\"", terminal);
            // The running mission is listed first and the evacuated one second.
            Assert.Contains("PrefabMissionInfoController(Clone)[1]/ButtonText: label \"In progress\"", terminal);
            Assert.Contains("PrefabMissionInfoController(Clone)[2]/ButtonText: label \"Failed\"", terminal);
            string result = terminal.Substring(terminal.IndexOf("Loaded level 'MissionResult'"));
            // After the list's refresh (every 10 s) the row still plays its click sound once.
            string click = terminal.Substring(terminal.IndexOf("> click PrefabMissionInfoController"));
            Assert.Single(Regex.Matches(click.Substring(0, click.IndexOf("Loaded level 'MissionResult'")), "Audio: play 'button'"));
            Assert.Contains("MissionResultController/MissionResultTitle: label \"[ff0000]Mission failed[-]\"", result);
        }

        [Fact]
        public void EvacuationKeepsItsMessageOpenUntilTheRobotsLeaveAndTheMissionEnds()
        {
            // One dump is taken 1.5 s into the teleport message, and another on the result screen
            // once the mission ends.
            string log = Player.Run(Start(ToBattleWithScout + "wait 2\nclick ControllerExitMenu/Background\nwait 1\nclick BattleGuiController/TeleportButton\nwait 1.5\nscreen\nwait MissionResult\nwait 1\nscreen\nquit\n"));
            string[] screens = log.Split("> screen");
            // A diff has come since the message opened (one a second): its "wfe" kept it open.
            Assert.Contains("GameMessageForTeleportation/TextMessage: label \"[ffffff]Teleportation in progress\"", screens[1]);
            // By the first dump, both robots' TELEPORT lines, for bot ids 1 and 2, have appeared.
            Assert.Contains("TELEPORT botid=1-", screens[1]);
            Assert.Contains("TELEPORT botid=2-", screens[1]);
            // The result shows no enemy destroyed before the evacuation.
            Assert.Contains("MissionResultController/MissionEnemy: label \"0/3\"", screens[2]);
        }

        [Fact]
        public void TheStoryMissionOpensWithAGameDialogWhoseButtonClosesIt()
        {
            var lines = new ConcurrentQueue<string>();
            // The replace swaps the farm mission's list entry for _3_D_  000, the Story entry seen
            // in the first test, everywhere in the script.
            string log = RunLogging(Start(ToBattle + "wait 2\nscreen\nclick Right_Bottom_Button/Button\nwait 1\nscreen\nquit\n").Replace("_0_A_  000", "_3_D_  000"), lines);
            string[] screens = log.Split("> screen");
            Assert.Contains("PrefabDialogText(Clone)/Label: label \"Beetles have come out on the ice by the station. Destroy them before they reach the rigs.\"", screens[1]);
            Assert.Contains("Right_Bottom_Button/Label: label \"Understood\"", screens[1]);
            Assert.DoesNotContain("GameDialogController", screens[2]);
            // Once the dialog's button is pressed, the server logs the start window as closed with
            // ok.
            Assert.Contains(lines, line => line.EndsWith("window Story_arctic_1_start closed: ok"));
        }

        [Fact]
        public void AnIdlePlayerInBattleIsAskedIfStillThereAndThenSentToTheBridge()
        {
            // A click in battle is reported as activity; then ActiveManager's fixed limit: 25 idle checks 5 s apart
            // (about 125 s). The watch mission outlasts it.
            var lines = new ConcurrentQueue<string>();
            // The handler is added by hand here rather than through RunLogging, which cannot pass
            // the 200 s limit this run needs.
            Action<string> sink = lines.Enqueue;
            string nick = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            GameServer.Logged += sink;
            string log;
            try
            {
                // One click on the account's robot counts as activity. The wait of 110 s is
                // followed by a wait for the message, and after the dump the run waits until the
                // Bridge loads. The replace picks _0_A_  001 in place of the farm mission.
                log = Player.Run(Start(ToBattle + "wait 2\nclick GroupContainer/" + nick + "-1\nwait 110\nwait GameMessage\nscreen\nwait Bridge\nquit\n", nick)
                    .Replace("_0_A_  000", "_0_A_  001"), seconds: 200);
            }
            finally
            {
                GameServer.Logged -= sink;
            }
            // The server logs the client's activity report with no reply.
            Assert.Contains(lines, line => line.EndsWith(" other.UserActive -> (no reply)"));
            // The log is cut at the AFK line, so both the message and the Bridge load must come
            // after it.
            string afk = log.Substring(log.IndexOf("Set player AFK"));
            Assert.Contains("GameMessageController/TextMessage: label \"[66c8be]Are you still there?\"", afk);
            Assert.Contains("Loaded level 'Bridge'", afk);
        }
    }
}
