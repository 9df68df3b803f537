using System.Text.RegularExpressions;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Xunit;

namespace Warbots.Tests
{
    // The program from its start, as a player would run it, against the server stand-in.
    [Collection("Server")]
    public class BootTests
    {
        // The first day's gift window hides the Bridge until it is closed.
        private const string NewCharacter = "wait CreateCharacter\ntype Input {0}\nclick CreateButton\nwait Bridge\nwait 2\nclick ExitButton\nwait 1\n";

        private readonly ServerFixture fixture;

        public BootTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Name()
        {
            // "P" plus the first 8 hex digits of a GUID, e.g. "P3f9a0c1e", so each test makes its
            // own character and e-mail on the shared server; the registration regex depends on
            // this shape.
            return "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void ANewPlayerCreatesACharacterAndReachesTheBridge()
        {
            string name = Name();
            // The first CreateButton click has no name typed, which brings up the "Enter a name"
            // box; PositiveBtn closes it before NewCharacter goes through the creation again with
            // a name.
            string log = Player.Run("wait CreateCharacter\nclick CreateButton\nwait 1\nscreen\nclick PositiveBtn\n"
                + string.Format(NewCharacter, name) + "screen\nquit\n");
            Assert.Contains("MsgBox/Message: label \"Enter a name\"", log);
            Assert.Contains("MainPlayerStatsController/Nick: label \"" + name + "\"", log);
            Assert.Contains("MessageLabel: label \"[ffffff]01.01.2014\\n[ffd202]Welcome", log);
            // A fresh, unregistered account still shows the registration button on the Bridge.
            Assert.Contains("BridgeController/RegistrationWindow/RegistrationButton: button", log);
        }

        [Fact]
        public void AReturningPlayerGoesStraightToTheBridge()
        {
            // One home folder for both runs, so the second run starts with the first run's user
            // data.
            string home = Player.NewHome();
            string name = Name();
            Player.Run(string.Format(NewCharacter, name) + "quit\n", home);
            // The 10-second wait gives the nanobot counter time to move before the dump that the
            // regex below reads; the hangar's help box is then opened and dumped too.
            string log = Player.Run("wait Bridge\nwait 10\nscreen\nclick HangarButton\nwait Hangar\nwait 2\nclick helpButton\nwait 1\nscreen\nquit\n", home);
            // No CreateCharacter level on the second run shows that the saved character was picked
            // up.
            Assert.DoesNotContain("Loaded level 'CreateCharacter'", log);
            Assert.Contains("MainPlayerStatsController/Nick: label \"" + name + "\"", log);
            // No gift on the second visit of the day, so no empty gift window.
            Assert.DoesNotContain("GiftWindowController/ExitButton", log);
            Assert.Contains("HelpBox/Message: label \"The hangar: your warbots, their weapons and modules; repair them here.\"", log);
            // The server has grown the nanobots (0.1 a second) since the account was made.
            Assert.Matches("NanoCounter: label \"3(0[1-9]|[1-9][0-9]) / 770\"", log.Substring(log.LastIndexOf("> screen")));
        }

        [Fact]
        public void RegistrationChecksTheEmailAndPasswords()
        {
            // Four attempts, each followed by a dump: a bad e-mail, a 5-character password, two 8+
            // character passwords that differ, then a fresh e-mail with the repeat matching the
            // password.
            string log = Player.Run(string.Format(NewCharacter, Name())
                + "click RegistrationButton\nwait 1\ntype EmailInput bad\nclick RegistarationButton\nscreen\n"
                + "type EmailInput reg@mail.test\ntype PasswordInput short\ntype RepeatPasswordInput short\nclick RegistarationButton\nscreen\n"
                + "type PasswordInput longenough1\ntype RepeatPasswordInput longenough2\nclick RegistarationButton\nscreen\n"
                + "type EmailInput " + Name() + "@mail.test\ntype RepeatPasswordInput longenough1\nclick RegistarationButton\nwait 2\nscreen\nquit\n");
            string error = "RegistrationTabController/ErrorLabel: label ";
            Assert.Contains(error + "\"The e-mail is not valid\"", log);
            Assert.Contains(error + "\"The password must have at least 8 characters\"", log);
            Assert.Contains(error + "\"The passwords do not match\"", log);
            // The information label shows the address that was finally registered, the Name()
            // shape followed by "@mail.test".
            Assert.Matches("informationLabel: label \".*Your e-mail : \\[66c8be\\]P[0-9a-f]{8}@mail.test\"", log);
            // Only the last dump is searched: after a successful registration the Bridge no longer
            // offers the registration button.
            Assert.DoesNotContain("RegistrationButton: button", log.Substring(log.LastIndexOf("> screen")));
        }

        // The avatar's sprite names on each screen of the log, one string a screen.
        private static List<string> Avatars(string log)
        {
            // Skip(1) drops the text before the first dump, and cutting each part at the next "\n>
            // " command echo keeps only that dump's lines. The regex then joins the
            // PrefabAvatarController sprite names in order, e.g. "avatar_background_1
            // male_1_base_1 ...".
            return log.Split("> screen\n").Skip(1)
                .Select(s => string.Join(" ", Regex.Matches(s.Split("\n> ")[0], "PrefabAvatarController/\\w+: sprite \"([^\"]+)\"").Select(m => m.Groups[1].Value)))
                .ToList();
        }

        [Fact]
        public void PartButtonsCycleTheAvatarAndTheChosenOneIsShownOnTheBridge()
        {
            string home = Player.NewHome();
            // Dumps 0 and 1 follow the part buttons, before and after switching to female. Dumps 2
            // to 4 each follow a GenerationButton click, so dump 4 shows the avatar the character
            // is created with.
            string log = Player.Run("wait CreateCharacter\nclick buttonHair\nclick buttonHair\nclick buttonFace\nscreen\nclick FameleButton\nclick buttonHair\nscreen\n"
                + "click GenerationButton\nscreen\nclick GenerationButton\nscreen\nclick GenerationButton\nscreen\n"
                + "type Input " + Name() + "\nclick CreateButton\nwait Bridge\nquit\n", home);
            Assert.DoesNotContain("Exception", log);
            List<string> shown = Avatars(log);
            Assert.Contains("labelHair: label \"hair 2\"", log);
            Assert.Equal("avatar_background_1 male_1_base_1 male_1_shoulder_1 male_1_face_2 male_1_device_1 male_1_hair_2", shown[0]);
            Assert.Contains("labelHair: label \"hair 3\"", log);
            Assert.Equal("avatar_background_1 female_1_base_1 female_1_shoulder_1 female_1_face_2 female_1_device_1 female_1_hair_3", shown[1]);
            // The three generated avatars must not all be the same; with one equal pair the test
            // still passes.
            Assert.True(shown.Skip(2).Distinct().Count() > 1, string.Join("\n", shown));

            string next = Player.Run("wait Bridge\nwait 2\nscreen\nquit\n", home);
            // The next run's Bridge must show the last generated avatar, so the choice is kept
            // with the account.
            Assert.Equal(shown[4], Avatars(next)[0]);
        }

        [Fact]
        public void ARegisteredPlayerLogsInWithEmailOnTheLoginTab()
        {
            // The account, its character and its e-mail, made through the project's own services.
            string name = Name();
            string email = name + "@mail.test";
            // The same hash the client computes from an e-mail and password, so the login tab can
            // later match it.
            string hash = WARTools.GetHASH64FromEMailAndPassword(email, "longenough1");
            var conn = new Connection(new SmartFoxConnectionSettings { Host = "127.0.0.1", Port = fixture.Server.Port });
            int steps = 0;
            // A callback chain: create an empty account, log in with its own login and hash, give
            // it the character name, then register the e-mail. Only the last step increments
            // steps, and each step's error fails the test.
            conn.SecurityService.CreateNewEmptyAccount(a => conn.SecurityService.Login(new AuthData { Login = a.Login, PasswordHash = a.PasswordHash }, () =>
                conn.SecurityService.WakeUpUser(name, 0, "", () =>
                    conn.SecurityService.Register(email, hash, () => steps++, e => Assert.Fail(e)), e => Assert.Fail(e)), e => Assert.Fail(e)), e => Assert.Fail(e));
            DateTime until = DateTime.UtcNow.AddSeconds(10);
            // Pumps the connection's events until the chain's end is reached or 10 seconds pass;
            // Assert.Equal below then reports a chain that never finished.
            while (steps == 0 && DateTime.UtcNow < until)
            {
                conn.ProcessEvents();
                Thread.Sleep(5);
            }
            conn.Disconnect();
            Assert.Equal(1, steps);

            // A second, throwaway character is made first; the Enter tab then logs in with a wrong
            // password, the error box is dismissed, and the right password is tried.
            string log = Player.Run(string.Format(NewCharacter, Name()) + "click RegistrationButton\nwait 1\nclick EnterToAccountButton\nwait Enter\n"
                + "type EmailInput " + email + "\ntype PasswordInput wrongpass1\nclick EnterButton\nwait 3\nscreen\nclick PositiveBtn\nwait 1\n"
                + "type EmailInput " + email + "\ntype PasswordInput longenough1\nclick EnterButton\nwait 3\nwait Bridge\nscreen\nquit\n");
            Assert.Contains("MsgBox/Message: label \"Could not log in: wrong e-mail or password.\"", log);
            // The Bridge shows the registered account's name rather than the throwaway one, so the
            // login switched accounts.
            Assert.Contains("MainPlayerStatsController/Nick: label \"" + name + "\"", log);
        }

        [Fact]
        public void WithTheTutorialOnTheIntroMovieLeadsToTheBridge()
        {
            // The startup value is put into _Start's Startup entry, so the run begins at that
            // tutorial step.
            string log = Player.Run("wait CreateCharacter\ntype Input " + Name() + "\nclick CreateButton\nwait Movie\nscreen\nwait Bridge\nquit\n",
                startup: "StepToTutorial=TUTORIAL_ON");
            Assert.Contains("Loaded level 'Movie'", log);
            Assert.Matches("MovieController/.*label \".+\"", log);
            // Compares positions in the log: the Bridge must load after the movie.
            Assert.True(log.IndexOf("Loaded level 'Bridge'") > log.IndexOf("Loaded level 'Movie'"));
        }

        [Fact]
        public void TheTutorialBuildsTheSecondRobotAndAfterARestartResearchesAndGoesToTheFourthMission()
        {
            // Chapter 3: a mine produced, the second robot built from the warehouse's parts (resumed after a restart in the middle
            // of its build), tutorial mission 3; the chapter after it resumed after a restart: research in the grid's middle
            // chassis slot, the hangar's repair, a look at the modules, and tutorial mission 4 with both robots once Complete is pressed.
            string home = Player.NewHome();
            string nick = Name();
            const string tutorial = "StepToTutorial=TUTORIAL_BRIDGE_3";
            // Widget path prefix of the hangar warehouse. item is its first list entry, and a
            // suffix such as "[2]" picks a later one. install clicks the install button and waits
            // for it.
            const string store = "click HangarNewController/WarehouseHangarNewController/";
            const string item = store + "Modules/Container/ModuleInfoPrefab(Clone)";
            const string install = store + "InstallBtn\nwait 1.5\n";
            const string part = "click DetailTab/{0}/PrefabModuleInfo(Clone)\nwait 1\n";
            // The first run stops right after the Body slot is opened, in the middle of the build.
            // The next Run on the same home finishes the robot, with both logs joined so the dumps
            // stay numbered in order.
            string first = Player.Run("wait CreateCharacter\ntype Input " + nick + "\nclick CreateButton\nwait Production\nwait 3\nscreen\n"
                + "click ProduceBtn\nwait 1\nclick WEAPONS\nwait 0.5\nclick WEAPONS_ENGINEERING\nwait 0.5\nclick _A_0\nclick SelectBtn\nwait 0.5\nclick ProduceBtn\n"
                + "wait Hangar\nwait 4\nscreen\nclick WarbotListController/Container/E #0\nwait 0.5\ntype HangarNewController/ConfirmNewWarbot/Input Rover\nclick HangarNewController/ConfirmNewWarbot/Accept\nwait 2\n"
                + string.Format(part, "Shasis") + "click WAREHOUSE_WHEEL\nwait 1\n" + item + "\n" + install + string.Format(part, "Body") + "quit\n", home, startup: tutorial)
                + Player.Run("wait Hangar\nwait 4\nscreen\n" + string.Format(part, "Body") + item + "[2]\n" + install + string.Format(part, "LeftHand") + item + "[1]\n" + install
                + string.Format(part, "RightHand") + item + "[1]\n" + install + string.Format(part, "Scaner") + item + "\n" + install
                + "screen\nclick WeaponTabButton\nwait 0.5\nclick WeaponTab/RightUp/PrefabModuleInfo(Clone)\nwait 1\nclick WAREHOUSE_ENGINEERING\nwait 1\n" + item + "[1]\n" + install
                + "screen\nclick WarbotInfoController/CompleteButton\nwait Battle\nwait Bridge\nquit\n", home, startup: tutorial);
            // The chapter after mission 3, in a third run on the same home: research, repair, a
            // look at the modules, then the battle.
            string second = Player.Run("wait Research\nwait 3\nscreen\nclick _ResearchWarbot/BaseSprite/PrefabResearchArmorController(Clone)[11]\nwait 1\n"
                + "click 020:/Button\nwait Hangar\nwait 4\nclick WarbotListController/Container/A0\nwait 1\nclick WarbotInfoController/RepairButton\nwait 2\n"
                + "click WarbotInfoController/ConstructorButton\nwait 1\nclick ModuleTabButton\nwait 1\nclick ModuleTab/PointBase/PrefabModuleInfo(Clone)[1]\nwait 5\nscreen\n"
                + "click WarbotInfoController/CompleteButton\nwait Battle\nwait 2\nscreen\nquit\n", home, startup: tutorial);
            const string nira = "MessageNira/Label: label ";
            // s[0] is the text before the first dump. s[1]–s[2] come from the first run, s[3]–s[5]
            // from the resumed build, s[6]–s[8] from the last run. Each piece runs up to the next
            // dump, so s[5] also holds the battle load that follows it.
            string[] s = (first + second).Split("> screen\n");
            Assert.Contains(nira + "\"Production makes parts from the schemes you have researched. Pick a scheme.\"", s[1]);
            Assert.Contains(nira + "\"Build a second warbot from the new parts.\"", s[2]);
            Assert.Contains("WarbotListController/Container/E #0: button", s[2]);
            // Right after the restart the chassis fitted earlier and the name Rover are still
            // there, so the build resumed rather than restarted.
            Assert.Contains("DetailTab/Shasis/PrefabModuleInfo(Clone)/Image: sprite \"chasis_t1_wheels\"", s[3]);
            Assert.Contains("WarbotInfoController/Title: label \"Rover\"", s[3]);
            foreach (string fitted in new[] { "Shasis/PrefabModuleInfo(Clone)/Image: sprite \"chasis_t1_wheels\"", "Body/PrefabModuleInfo(Clone)/Image: sprite \"body_t1_light\"",
                "LeftHand/PrefabModuleInfo(Clone)/Image: sprite \"hand_t1_light\"", "RightHand/PrefabModuleInfo(Clone)/Image: sprite \"hand_t1_light\"",
                "Scaner/PrefabModuleInfo(Clone)/Image: sprite \"scanner_t1_basic\"" })
            {
                // All five part slots are filled by the end of the resumed build.
                Assert.Contains("DetailTab/" + fitted, s[4]);
            }
            Assert.Contains("WeaponTab/RightUp/PrefabModuleInfo(Clone)/Image: sprite \"mine_t1_basic\"", s[5]);
            Assert.Contains("Audio: play 'tutorial_goto_mission_3' on Service", s[5]);
            Assert.Contains("Loaded level 'Battle'", s[5]);
            // The last run goes on from the saved tutorial state instead of creating a character
            // again.
            Assert.DoesNotContain("Loaded level 'CreateCharacter'", second);
            Assert.Contains("Audio: play 'tutorial_bridge_4' on Service", second);
            Assert.Contains("PrefabResearchArmorController(Clone)[11]/BaseTexture: texture \"blueprint_chasis_t1_offroad\"", s[6]);
            Assert.Contains("Audio: play 'tutorial_research_1_message_nira_1' on Service", s[6]);
            Assert.Contains("Audio: play 'tutorial_tutorial_repair_1' on Service", s[6]);
            Assert.Contains(nira + "\"The next mission is ready. To battle, commander!\"", s[7]);
            // No message box appears during research, repair or the module view.
            Assert.DoesNotContain("MsgBox/Message", s[6] + s[7]);
            Assert.Contains("Loaded level 'Battle'", s[7]);
            // The battle HUD shows both robots: the account's first one, named after the nick with
            // "-1", and Rover.
            Assert.Contains("HudGo/Name: label \"" + nick + "-1\"", s[8]);
            Assert.Contains("HudGo/Name: label \"Rover\"", s[8]);
            // No raw tutorial key is ever shown as Nira's text.
            Assert.DoesNotContain(nira + "\"TUTORIAL_", first + second);
        }

        [Fact]
        public void WithNoServerThePlayerSeesTheConnectionError()
        {
            // Player.ServerPort is static and read by every Run, so it is saved here and restored
            // in finally; otherwise later tests would connect to a dead port.
            int port = Player.ServerPort;
            // Binding port 0 makes the system pick a free port. The listener is stopped at once,
            // so nothing answers there when the program connects.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            Player.ServerPort = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            try
            {
                // Waits for the Enter level and gives the connection attempt 3 seconds to fail
                // before the dump.
                string log = Player.Run("wait Enter\nwait 3\nscreen\nquit\n");
                Assert.Contains("MsgBox/Message: label \"No connection to the game server.\"", log);
            }
            finally
            {
                Player.ServerPort = port;
            }
        }
    }
}
