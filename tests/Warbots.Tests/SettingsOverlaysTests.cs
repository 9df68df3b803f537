/*
 * Drives the game client through scripted input with Player.Run and checks the text it prints.
 * Each script starts a new account through ToBridge, and every "screen" command marks a snapshot
 * that Screens cuts out, so an assertion can target one moment. Most tests use the shared server
 * of the "Server" collection, whose tests xUnit runs one at a time; WithOwnServer swaps the static
 * Player.ServerPort to a private GameServer and then puts it back. Tests that inspect the server's
 * side subscribe to the static GameServer.Logged event and always unsubscribe in a finally block.
 */
using GameServerStandIn;
using Xunit;

namespace Warbots.Tests
{
    // Settings, header extras and background jobs, run from the start against the server stand-in.
    [Collection("Server")]
    public class SettingsOverlaysTests
    {
        // A first start: a new account, its character (names are unique on a server), then the Bridge with the header.
        private static string ToBridge(string name)
        {
            // Waiting for Bridge and then two more seconds lets the header load before the
            // caller's commands run; each test passes its own name, since a repeated name would
            // clash on the shared server.
            return "wait CreateCharacter\ntype Input " + name + "\nclick CreateButton\nwait Bridge\nwait 2\n";
        }

        private static string[] Screens(string output)
        {
            // Piece 0 is the output before the first snapshot, and piece i runs from the i-th ">
            // screen" to the next one, so N screen commands give N+1 pieces.
            return output.Split("> screen");
        }

        [Fact]
        public void APromoCodeShowsItsErrorOrCreditsItsGoods()
        {
            // The first attempt with "nope" must fail, and PositiveBtn dismisses its message box
            // before the second attempt with "gift" is typed.
            string output = Player.Run(ToBridge("Promo") + "click SettingButton\nwait 1\nclick PromoCode\n"
                + "type Input1 wb\ntype Input2 nope\ntype Input3 1\nclick ActivateButton\nwait 2\nscreen\nclick PositiveBtn\n"
                + "type Input1 wb\ntype Input2 gift\ntype Input3 2014\nclick ActivateButton\nwait 2\nscreen\nquit\n");
            string[] screens = Screens(output);
            // Two screen commands give three pieces: the lead-in plus one piece per snapshot.
            Assert.Equal(3, screens.Length);
            Assert.Contains("MsgBox/Message: label \"There is no such code\"", screens[1]);
            Assert.Contains("MainPlayerStatsController/Gold: label \"50\"", screens[1]);
            Assert.Contains("MsgBox/Message: label \"The code is activated\"", screens[2]);
            // Gold rises from 50 to 75, so the valid code credited 25.
            Assert.Contains("MainPlayerStatsController/Gold: label \"75\"", screens[2]);
            // A device the production server does not mark privileged gets no developer backdoor.
            Assert.DoesNotContain("BackDoorButton", output);
        }

        [Fact]
        public void TheMusicFollowsTheLevel()
        {
            string output = Player.Run(ToBridge("Music") + "click HangarButton\nwait Hangar\nwait 1\nquit\n");
            // IndexOf returns -1 when a line is missing, so the check below also fails when either
            // line is absent.
            int menu = output.IndexOf("Audio: play 'menu'");
            int hangar = output.IndexOf("Loaded level 'Hangar'");
            Assert.True(menu >= 0 && menu < hangar, output);
            // The search starts at the hangar load, so the 'base' track only counts if it starts
            // after that level loaded; passing output as the message prints the whole log on
            // failure.
            Assert.True(output.IndexOf("Audio: play 'base'", hangar) > hangar, output);
        }

        [Fact]
        public void TheClientsLogReachesTheServer()
        {
            // The hangar's robot models have no textures in the plain data, which the client reports to the server.
            var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // The delegate is stored once so the same instance is added and later removed; the
            // concurrent queue takes lines enqueued on threads other than the test's.
            Action<string> sink = lines.Enqueue;
            GameServer.Logged += sink;
            try
            {
                Player.Run(ToBridge("Logger") + "click HangarButton\nwait Hangar\nwait 1\nquit\n");
            }
            finally
            {
                GameServer.Logged -= sink;
            }
            // The predicate overload passes if any collected server line holds the client's report
            // under this character's name.
            Assert.Contains(lines, line => line.Contains("client log: Player := Logger, message := Client don't have warbot texture"));
        }

        [Fact]
        public void TheBackdoorShowsOnAPrivilegedDeviceAndItsButtonsWork()
        {
            string home = Player.NewHome();
            // The device-id file in the player's data folder gives the client the identity
            // "dev-device".
            string data = Path.Combine(home, "unity-player", "Warbots");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "device-id"), "dev-device");
            string seed = Path.Combine(home, "seed.json");
            // The Replace only takes effect if seed.json holds exactly this empty-list text;
            // otherwise the device stays unprivileged and the backdoor assertions fail.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))
                .Replace("\"privilegedDevices\": []", "\"privilegedDevices\": [\"dev-device\"]"));
            var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
            Action<string> sink = lines.Enqueue;
            GameServer.Logged += sink;
            string output;
            try
            {
                // Four screen commands give pieces 1 to 4: the header, then after AddResources,
                // the server picker, and the header after signing in again.
                output = WithOwnServer(new GameServer(seed), server => Player.Run(ToBridge("Dev")
                    + "screen\nclick BackDoorButton\nwait 1\nclick AddResourcesButton\nwait 2\nscreen\nclick SelectServerButton\nwait ServerSelection\nwait 1\nscreen\n"
                    + "type ServerAddress 127.0.0.1\nclick OkBtn\nwait Bridge\nwait 2\nscreen\nclick BackDoorButton\nwait 1\nclick NewGameButton\nwait Enter\nwait 3\n"
                    + "click PositiveBtn\nclick LoginTab/CancelButton\nwait CreateCharacter\nquit\n", home));
            }
            finally
            {
                GameServer.Logged -= sink;
            }
            string[] screens = Screens(output);
            Assert.Contains("MainPlayerStatsController/BackDoorButton", screens[1]);
            // The resource button's background shows only after the backdoor is opened, which
            // separates the first snapshot from the second.
            Assert.DoesNotContain("AddResourcesButton/Background", screens[1]);
            Assert.Contains("AddResourcesButton/Background", screens[2]);
            // In the promo test a new account shows 50 gold, so 150 here comes from AddResources.
            Assert.Contains("MainPlayerStatsController/Gold: label \"150\"", screens[2]);
            // SelectServer opens the server picker, and the typed address signs in again with the same account.
            Assert.Contains("ServerSelectionController/OkBtn: button", screens[3]);
            Assert.Contains("Server URL := 127.0.0.1", screens[3]);
            // The gold is still 150 after the new address is entered, which shows that the same
            // account was loaded.
            Assert.Contains("MainPlayerStatsController/Gold: label \"150\"", screens[4]);
            // After the backdoor's new game the new account gets a login of its own, not the removed one's.
            string log = string.Join("\n", lines);
            // If no removal was logged, Groups[1].Value is empty, so the check below still
            // compares two values.
            string removed = System.Text.RegularExpressions.Regex.Match(log, "account (player\\d+) removed").Groups[1].Value;
            // The search starts at the first "removed", so the removed account's earlier login is
            // skipped; without any removal, IndexOf gives -1 and Substring throws.
            string created = System.Text.RegularExpressions.Regex.Match(log.Substring(log.IndexOf("removed")), "(player\\d+) login in WarBots").Groups[1].Value;
            // Only the output after the last mention of NewGameButton is searched, so the
            // CreateCharacter load from the first start does not count.
            Assert.Contains("Loaded level 'CreateCharacter'", output.Substring(output.LastIndexOf("NewGameButton")));
            // An empty match here means no login was logged after the removal.
            Assert.NotEqual("", created);
            Assert.NotEqual(removed, created);
        }

        [Fact]
        public void StoppingTheServerOnALevelShowsTheLossAndRetries()
        {
            int stops = 0;
            // The server is stopped at the first snapshot only; Task.Run keeps the line callback
            // from waiting on Stop, and Interlocked keeps the count exact if lines arrive on other
            // threads.
            string output = WithOwnServer(new GameServer(), server => Player.Run(ToBridge("Lost")
                + "screen\nwait MsgBox\nscreen\nclick PositiveBtn\nwait 3\nscreen\nclick PositiveBtn\nwait 3\nscreen\nquit\n",
                onLine: line => { if (line == "> screen" && Interlocked.Increment(ref stops) == 1) Task.Run(server.Stop); }));
            string[] screens = Screens(output);
            // Four screen commands give five pieces.
            Assert.Equal(5, screens.Length);
            Assert.Contains("Connection Lost!", screens[1]);
            Assert.Contains("MsgBox/Message: label \"The connection to the game server was lost.\"", screens[2]);
            // For i = 3 and 4, piece i-1 shows a retry back to the Enter level that is refused,
            // and piece i shows the message box that follows, so each PositiveBtn fails again.
            for (int i = 3; i < 5; i++)
            {
                Assert.Contains("Loaded level 'Enter'", screens[i - 1]);
                Assert.Contains("login error: Connection refused", screens[i - 1]);
                Assert.Contains("MsgBox/Message: label \"No connection to the game server.\"", screens[i]);
            }
        }

        [Fact]
        public void SoundAndChatSettingsShowAloneAndAreSavedAndApplied()
        {
            // The home folder is kept so the second start reads the prefs this run saves.
            string home = Player.NewHome();
            string output = Player.Run(ToBridge("Sound") + "click SettingButton\nwait 1\nclick SettingSound\nwait 1\nscreen\n"
                + "slide MusicVolume 0.5\nslide SoundVolume 0.25\nclick SettingSoundPanelController/AcceptBtn\nclick SettingChat\nwait 1\n"
                + "click StatusBarChatRoomSelector\nwait 1\nclick StatusBarChatRoomSelector/Panel/Item #0\nclick CanInviteUserGroupSelector\nwait 1\n"
                + "click CanInviteUserGroupSelector/Panel/Item #0\nclick SettingChatPanelController/AcceptBtn\nwait 1\nscreen\n"
                + "click AllSettingWindow/CloseBtn\nwait 1\nclick SettingButton\nwait 1\nclick SettingButton\nwait 1\nscreen\n"
                + "click SettingButton\nwait 1\nclick SettingChat\nwait 1\nscreen\nquit\n", home);
            string[] screens = Screens(output);
            // Only the chosen panel shows; the main window comes back when it closes.
            Assert.Contains("SettingSoundPanelController/MusicVolume: slider 0.108", screens[1]);
            // The main window's chat button is absent while the sound panel shows, so only the
            // chosen panel is open.
            Assert.DoesNotContain("AllSettingWindow/SettingChat: button", screens[1]);
            Assert.DoesNotContain("PromoCodeController", screens[1]);
            Assert.Contains("AudioSource: audio \"menu\" volume 0.5", screens[2]);
            Assert.Contains("SettingsPanelController/AllSettingWindow/SettingChat: button", screens[2]);
            Assert.DoesNotContain("SettingChatPanelController", screens[2]);
            Assert.Contains("other.VariableDefined", output);
            // The header's settings button closes the settings it opened, and opens them once more.
            Assert.DoesNotContain("SettingsPanelController/AllSettingWindow/CloseBtn: button", screens[3]);
            // Across the second and third pieces the Settings level must load exactly twice.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(screens[2] + screens[3], "Loaded level 'Settings'").Count);
            Assert.Contains("StatusBarChatRoomSelector/Label: label \"Language room\"", screens[4]);
            Assert.Contains("CanInviteUserGroupSelector/Label: label \"FRIENDS\"", screens[4]);
            // The next start reads the volumes back from the saved prefs.
            output = Player.Run("wait Bridge\nwait 2\nclick SettingButton\nwait 1\nclick SettingSound\nwait 1\nscreen\nquit\n", home);
            Assert.Contains("AudioSource: audio \"menu\" volume 0.5", output);
            Assert.Contains("SettingSoundPanelController/SoundVolume: slider 0.25", output);
        }

        [Fact]
        public void NiraSpeaksTheGiftWindowShowsItsDaysAndTheStatisticsAreLogged()
        {
            string output = Player.Run(ToBridge("Nira") + "click MessageNira\nwait 2\nscreen\nquit\n");
            Assert.Contains("Audio: play 'no_new_msg_base' on Service", output);
            Assert.Contains("MainPlayerStatsController/MessageNira/Label: label \"No new messages.\"", output);
            Assert.Contains("GiftPrefabController(Clone)[1]/Image: sprite \"resourses_gas_00\"", output);
            Assert.Contains("GiftPrefabController(Clone)[1]/Count: label \"300\"", output);
            Assert.Contains("GiftPrefabController(Clone)[7]/Image: sprite \"resourses_premium_00\"", output);
            // These Contains checks do not depend on the order of the lines.
            Assert.Contains("Java: com.prime31.FlurryPlugin.instance().onStartSession(YOUR_FLURRY_API_KEY, False, False)", output);
            Assert.Contains("Java: com.prime31.FlurryPlugin.instance().logTimedEvent(RoomBridge)", output);
            Assert.Contains("AppsFlyer.trackAppLaunch", output);
        }

        // The program is pointed at a server of the test's own, which the test may stop.
        private static string WithOwnServer(GameServer server, Func<GameServer, string> run)
        {
            // The shared port is saved so the finally block can restore it for the tests that run
            // after this one.
            int shared = Player.ServerPort;
            // After Start(0), the port actually used is read back through server.Port.
            server.Start(0);
            Player.ServerPort = server.Port;
            try
            {
                return run(server);
            }
            finally
            {
                // The port is restored before the server stops, even if run throws; a test may
                // already have stopped this server itself.
                Player.ServerPort = shared;
                server.Stop();
            }
        }
    }
}
