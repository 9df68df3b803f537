/*
 * Scripted player runs through the hangar, constructor, warehouse and transit storage, checked
 * against the screen dumps in their logs. Run makes a fresh character, opens one level from the
 * Bridge, plays the test's steps with {nick} filled in, quits and returns the whole log. Screens
 * cuts that log at each screen command, so s[0] is everything before the first dump and s[k] is
 * the k-th dump plus whatever the following steps logged before the next one. Nano and Number read
 * counts out of a dump's labels.
 */
using Xunit;

namespace Warbots.Tests
{
    // The hangar, constructor and warehouse from the Bridge header, as a player would use them, against the
    // server stand-in (a new account: its own robot 40 HP down with a gun at D, warehouse modules, among them
    // the parts of a second robot, and transit items, stubs/GameServer/seed.json "hangar"). A test that needs
    // a second robot builds "Scout" (Player.BuildScout); the nick sorts before it, so A1 is Scout.
    [Collection("Server")]
    public class HangarTests
    {
        private const string Hangar = "HangarNewController/";
        private const string Dialog = Hangar + "ConfirmNewWarbot/";
        private const string Store = Hangar + "WarehouseHangarNewController/";

        // From the header: the farm mission played to its end by the account's robot alone, back on Terminal.
        private const string Mission = "click TerminalButton\nwait Terminal\nwait 2\nclick _0_A_  000\nwait 1\nclick AcceptSelectedMissionBtn\nwait MissionPreparation\nwait 2\n"
            + "click 0[1]\nwait 1\nclick prefab(Clone)\nclick InWarehouseButton\nwait 1\nclick StartMissionButton\nwait Battle\nwait MissionResult\nwait 2\nclick ButtonClose\nwait Terminal\nwait 2\n";

        /// <summary>
        /// A P and eight hex digits of a new GUID give each run its own account, so no test sees
        /// another test's robots or resources. The value of first names both the Bridge button
        /// pressed and the level waited for, Hangar or Warehouse. The seconds value goes to
        /// Player.Run and is 120 unless a test asks for more.
        /// </summary>
        private static string Run(string first, string script, out string nick, int seconds = 120)
        {
            nick = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return Player.Run("wait CreateCharacter\ntype Input " + nick + "\nclick CreateButton\nwait Bridge\nwait 2\n"
                + "click " + first + "Button\nwait " + first + "\nwait 2\n" + script.Replace("{nick}", nick) + "quit\n", seconds: seconds);
        }

        private static string[] Screens(string log)
        {
            // The marker itself is dropped, so three screen commands give four pieces.
            return log.Split("> screen\n");
        }

        private static int Nano(string screen)
        {
            // Reads the held count before the slash, for example 300 from a counter reading "300 /
            // ...". A dump without the counter makes the parse throw, which fails the test.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "NanoController/NanoCounter: label \"(\\d+) / ").Groups[1].Value);
        }

        private static int Number(string screen, string prefix)
        {
            // The prefix is escaped so its slashes, dots and brackets match as written. For the
            // prefix Repair : and a label Repair : 40, it returns 40.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, System.Text.RegularExpressions.Regex.Escape(prefix) + "(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void RobotsAreListedCreatedAndRenamedAndAnEmptyOrTakenNameIsRefused()
        {
            // E #0 opens the new-robot dialog. An empty name is accepted first, then Rover is
            // created, renamed Rex, and renamed again to nick-1, the account's own robot's name,
            // which raises the message box. Going to the warehouse and back reloads the hangar for
            // the last dump.
            string log = Run("Hangar", "screen\nclick " + Hangar + "WarbotListController/Container/E #0\nwait 0.5\n"
                + "type " + Dialog + "Input\nclick " + Dialog + "Accept\nwait 1\nscreen\n"
                + "type " + Dialog + "Input Rover\nclick " + Dialog + "Accept\nwait 2\nscreen\n"
                + "click " + Hangar + "RenameButton\ntype " + Dialog + "Input Rex\nclick " + Dialog + "Accept\nwait 1\nscreen\n"
                + "click " + Hangar + "RenameButton\ntype " + Dialog + "Input {nick}-1\nclick " + Dialog + "Accept\nwait 1\nscreen\nclick MsgBox/PositiveBtn\nwait 0.5\n"
                + "click WarehouseButton\nwait Warehouse\nwait 1\nclick HangarButton\nwait Hangar\nwait 2\nscreen\n", out string nick);
            string[] s = Screens(log);
            const string list = Hangar + "WarbotListController/Container/";
            Assert.Contains(list + "A0/Name: label \"" + nick + "-1\"", s[1]);
            // No robot is shown in the info panel until one is picked.
            Assert.DoesNotContain(Hangar + "WarbotInfoController/", s[1]);
            Assert.Contains(Dialog + "Title: label \"Create a new robot\"", s[2]);
            // The empty name was refused: the dialog stays up and the list gains no A2 entry.
            Assert.DoesNotContain("Container/A2/", s[2]);
            Assert.Contains(Hangar + "WarbotInfoController/Title: label \"Rover\"", s[3]);
            Assert.Contains(Hangar + "WarbotInfoController/Title: label \"Rex\"", s[4]);
            Assert.Contains("MsgBox/Message: label \"A robot with this name already exists\"", s[5]);
            // After the reload, Rex is listed under 0B1 and Rover appears nowhere, so the refused
            // rename left Rex as it was.
            Assert.Contains(list + "0B1/Name: label \"Rex\"", s[6]);
            Assert.DoesNotContain("Rover", s[6]);
        }

        [Fact]
        public void AWarehouseGunAndModuleAreInstalledAndUninstalled()
        {
            const string slot = "click WeaponTab/RightUp/PrefabModuleInfo(Clone)\nwait 2\n";
            const string item = "click " + Store + "Modules/Container/ModuleInfoPrefab(Clone)";
            const string moduleSlot = "click ModuleTab/PointBase/PrefabModuleInfo(Clone)";
            // This works on Scout, A1, and the weapon slot is opened before each weapon dump. The
            // second install picks the warehouse list's first entry, and the cannon is then looked
            // for under WAREHOUSE_CANNONS.
            string log = Run("Hangar", Player.BuildScout + "click " + Hangar + "WarbotListController/Container/A1\nwait 1\n"
                + "click WarbotInfoController/ConstructorButton\nwait 2\nclick WeaponTabButton\nwait 1\n" + slot + "screen\n"
                + item + "[2]\nwait 0.5\nclick " + Store + "InstallBtn\nwait 2\n" + slot + "screen\n"
                + item + "[1]\nwait 0.5\nclick " + Store + "InstallBtn\nwait 2\n" + slot
                + "click Items/Container/WAREHOUSE_CANNONS\nwait 1\nscreen\n"
                + "click ModuleTabButton\nwait 1\n" + moduleSlot + "[3]\nwait 2\nscreen\n" + moduleSlot + "[1]\nwait 2\nscreen\n"
                + item + "[2]\nwait 0.5\nclick " + Store + "InstallBtn\nwait 2\nscreen\n"
                + moduleSlot + "[1]\nwait 2\n" + item + "\nwait 0.5\nclick " + Store + "InstallBtn\nwait 2\n" + moduleSlot + "[1]\nwait 2\nscreen\n", out _);
            string[] s = Screens(log);
            const string gun = "WeaponTab/RightUp/PrefabModuleInfo(Clone)/Image: sprite \"gun_t1_gun\"";
            const string cannon = "Modules/Container/ModuleInfoPrefab(Clone)[2]/Title: label \"Cannon\\n\"";
            // Before any install, the cannon is second in the list. After it is installed, the
            // slot shows gun_t1_gun and no cannon is listed. After the install from the first
            // entry, the sprite is gone and the cannon is second again.
            Assert.Contains(cannon, s[1]);
            Assert.Contains(gun, s[2]);
            Assert.DoesNotContain("Cannon\\n", s[2]);
            Assert.DoesNotContain(gun, s[3]);
            Assert.Contains(cannon, s[3]);
            // Body slots past the light body's two refuse a module; a usable one lists the warehouse's shield.
            const string shield = Store + "Modules/Container/ModuleInfoPrefab(Clone)[2]/Title: label \"Shield\\n\"";
            const string fitted = "ModuleTab/PointBase/PrefabModuleInfo(Clone)[1]/Image: sprite \"shield_t1_basic\"";
            const string shieldStat = "PropertiesPrefabController(Clone)[2]/Value: label ";
            Assert.DoesNotContain("WAREHOUSE_MODULES", s[4]);
            Assert.Contains(shield, s[5]);
            Assert.Contains(fitted, s[6]);
            // With the shield fitted, its stat row reads 50 and energy reads 20. Once the slot is
            // emptied, the row reads 0 and the shield is listed again.
            Assert.Contains(shieldStat + "\"50\"", s[6]);
            Assert.Contains("EnergyController/CurrentEnergy: label \"20\"", s[6]);
            Assert.DoesNotContain("Shield\\n", s[6]);
            Assert.DoesNotContain(fitted, s[7]);
            Assert.Contains(shieldStat + "\"0\"", s[7]);
            Assert.Contains(shield, s[7]);
        }

        [Fact]
        public void ARepairShowsItsCostAndRestoresTheRobot()
        {
            const string robot = "click " + Hangar + "WarbotListController/Container/A0\nwait 1\n";
            // The test opens the account's own robot, A0. The first repair is paid in nanobots,
            // and the reload shows the repair label gone. Two farm missions follow, and the other
            // list's repair window is opened before the robot's own repair so both windows appear
            // in s[4]. The run is allowed 200 s.
            string log = Run("Hangar", robot + "screen\nclick WarbotInfoController/RepairButton\nwait 2\nscreen\n"
                + "click WarehouseButton\nwait Warehouse\nwait 1\nclick HangarButton\nwait Hangar\nwait 2\n" + robot + "screen\n"
                + Mission + Mission + "click HangarButton\nwait Hangar\nwait 2\nclick HangarController/Container/A0\nwait 1\nclick HangarController/MainRepairButtonController\nwait 1\n"
                + robot + "click WarbotInfoController/RepairButton\nwait 2\nscreen\n"
                + "click " + Hangar + "RepairWindowController/GasOreButton\nwait 2\nscreen\n", out _, 200);
            string[] s = Screens(log);
            Assert.Contains(Hangar + "WarbotInfoController/RepairButton/Label: label \"Repair : 40\"", s[1]);
            // 40 nanobots go to the repair, while the server grows them at 0.1 a second.
            int[] nano = { Nano(s[1]), Nano(s[2]) };
            // The count is 300 nanobots, or 301 if one grew before the dump. The lower bound of 39
            // covers one nanobot growing between the two dumps, for example 300 then 261.
            Assert.InRange(nano[0], 300, 301);
            Assert.InRange(nano[0] - nano[1], 39, 40);
            Assert.DoesNotContain("RepairButton/Label", s[3]);
            // Two missions later the repair costs more nanobots than are held: the window offers gas and ore for the rest,
            // and its gas/ore button repairs the robot and closes it.
            const string window = Hangar + "RepairWindowController/";
            Assert.True(Number(s[4], "RepairButton/Label: label \"Repair : ") > Nano(s[4]), "the repair costs more nanobots than are held");
            // This is the window's gas price, read before paying.
            int cost = Number(s[4], window + "Gas: label \"");
            // The hangar's other robot list asks for the cost too, and its repair button opens its own window.
            Assert.Contains(Hangar + "HangarController/RepairWindowController/Gas: label", s[4]);
            Assert.DoesNotContain(window, s[5]);
            Assert.DoesNotContain("RepairButton/Label", s[5]);
            // The server grows the held nanobots meanwhile (0.1 a second), each one 2 gas and 2 ore less.
            Assert.InRange(Number(s[4], "MainPlayerStatsController/Gas: label \"") - Number(s[5], "MainPlayerStatsController/Gas: label \""), cost - 4, cost);
            Assert.InRange(Number(s[4], "MainPlayerStatsController/Ore: label \"") - Number(s[5], "MainPlayerStatsController/Ore: label \""), cost - 4, cost);
        }

        /// <summary>
        /// Scout is put into the garage from the hangar's second list, which opens the Constructor
        /// level. The bodies tab shows the fitted light body, then the warehouse's medium body is
        /// picked and installed.
        /// </summary>
        [Fact]
        public void TheConstructorFitsAPartAndShowsTheStatsDiff()
        {
            // The hangar level is opened again for its second list to show Scout.
            string log = Run("Hangar", Player.BuildScout + "click WarehouseButton\nwait Warehouse\nwait 1\nclick HangarButton\nwait Hangar\nwait 2\n"
                + "click HangarController/Container/A1\nwait 1\nclick HangarController/PutWarbotIntoGarage\n"
                + "wait Constructor\nwait 2\nscreen\nclick WarehouseHangarNewController/Details/OkButton\nwait 0.5\nclick ManPanel/BodyButton\nwait 1.5\nscreen\nclick Items/Container/WAREHOUSE_BODIES\nwait 1\n"
                + "click WarehouseModule/Modules/Container/ModuleInfoPrefab(Clone)\nwait 1\nscreen\n"
                + "click WarehouseModule/InstallBtn\nwait 2\nscreen\n", out _);
            string[] s = Screens(log);
            const string specs = "ConstructorController/Specs/Specs/Container/";
            // The level loads without an exception; its details dialog closes with its button.
            const string ok = "WarehouseHangarNewController/Details/OkButton: button";
            // s[0] holds everything logged before the first dump, including the Constructor
            // level's load.
            Assert.DoesNotContain("Exception", s[0]);
            Assert.Contains(ok, s[1]);
            Assert.DoesNotContain(ok, s[2]);
            const string title = "WarehouseModule/Modules/Container/ModuleInfoPrefab(Clone)/Title: label ";
            Assert.Contains("Items/Container/GARAGE_BODIES/Base: sprite \"list_select_01\"", s[2]);
            Assert.Contains(title + "\"Light body\\n\"", s[2]);
            Assert.DoesNotContain("Medium body", s[2]);
            Assert.Contains(title + "\"Medium body\\n\"", s[3]);
            // The picked medium body shows 460 HP with a green +320 beside it. Once the body is
            // installed, HP reads 630 and weight reads 225.
            Assert.Contains(specs + "1HP/ValueLabel: label \"460\"", s[3]);
            Assert.Contains(specs + "1HP/DiffLabel: label \"[00FF00]+320\"", s[3]);
            Assert.Contains(specs + "1HP/ValueLabel: label \"630\"", s[4]);
            Assert.Contains(specs + "4WEIGHT/ValueLabel: label \"225\"", s[4]);
        }

        [Fact]
        public void TheWarehouseRecyclesForTheResourcesShown()
        {
            string log = Run("Warehouse", "click ContentItems/WEAPONS\nwait 0.5\nclick ContentItems/WEAPONS_CANNONS\nwait 1\n"
                + "click Modules/Container/ModuleInfoPrefab(Clone)\nwait 0.5\nclick Warehouse/DetailBtn\nwait 1\nscreen\nclick Details/OkButton\nwait 0.5\n"
                + "click Warehouse/RecycleBtn\nwait 1\nscreen\n"
                + "click MsgBox/PositiveBtn\nwait 1.5\nscreen\n", out _);
            string[] s = Screens(log);
            // Every stat row of the details shows, the last one too.
            Assert.Contains("Details/WbPanel/PrefabModuleStatInfo(Clone)[8]/TextStats: label \"Traverse\"", s[1]);
            Assert.Contains("Warehouse/Modules/Container/ModuleInfoPrefab(Clone)/Title: label \"Cannon\\n\"", s[2]);
            // The confirmation names the price before anything is paid, and ore still reads 1000.
            // After confirming, ore is 1042 (1000 + 42), gas is 1028, the cannon is gone and 25 of
            // 40 places are free.
            Assert.Contains("MsgBox/Message: label \"Recycle the module for 42 ore and 28 gas?\"", s[2]);
            Assert.Contains("MainPlayerStatsController/Ore: label \"1000\"", s[2]);
            Assert.Contains("MainPlayerStatsController/Ore: label \"1042\"", s[3]);
            Assert.Contains("MainPlayerStatsController/Gas: label \"1028\"", s[3]);
            Assert.Contains("Warehouse/CapacityLabel: label \"Free space: 25 of 40\"", s[3]);
            Assert.DoesNotContain("Cannon\\n", s[3]);
        }

        [Fact]
        public void TransitStorageItemsMoveToTheWarehouse()
        {
            // The locked box [3] is unlocked and emptied from its dialog: it leaves the list at once.
            const string box = "click TransitStorage/WbPanel/Prefab(Clone)[3]\nclick TransitStorage/OpenButton\nwait 1\n";
            // The first run of box meets the locked box, and UnlockBoxButton is pressed. The
            // second run opens the unlocked box's contents dialog.
            string log = Run("Warehouse", "click TransitStorageTab\nwait 3\nscreen\n" + box + "click UnlockBoxButton\nwait 3\n" + box
                + "screen\nclick BoxDialog/AllInWarehouseButton\nwait 3\nscreen\nclick TransitStorage/AllInWarehouse\nwait 3\nscreen\n"
                + "click WarehouseTab\nwait 1.5\nclick ContentItems/WEAPONS\nwait 0.5\nclick ContentItems/WEAPONS_ENGINEERING\nwait 1\nscreen\n", out _);
            string[] s = Screens(log);
            const string repair = "/Title: label \"Repair tool\\n\"";
            // At first there is a stack of 5 at [1], the repair tool at [2] and bonusbox_00 at
            // [4].
            Assert.Contains("TransitStorage/WbPanel/Prefab(Clone)[2]" + repair, s[1]);
            Assert.Contains("TransitStorage/WbPanel/Prefab(Clone)[1]/CountNumber: label \"5\"", s[1]);
            Assert.Contains("TransitStorage/WbPanel/Prefab(Clone)[4]/Image: sprite \"bonusbox_00\"", s[1]);
            Assert.Contains("BoxDialog/WbPanel/prefab(Clone)/Title: label \"Basic scanner\\n\"", s[2]);
            // Emptying the box closes the dialog and shortens the list so no [4] remains, leaving
            // 23 of 40 places free.
            Assert.DoesNotContain("BoxDialog/", s[3]);
            Assert.DoesNotContain("Prefab(Clone)[4]", s[3]);
            Assert.Contains("TransitStorage/CapacityLabel: label \"Free space: 23 of 40\"", s[3]);
            // AllInWarehouse takes the rest: the repair tool and the stack leave, 22 places are
            // free, and the tool shows second in the warehouse's engineering list.
            Assert.DoesNotContain(repair, s[4]);
            Assert.DoesNotContain("CountNumber", s[4]);
            Assert.Contains("TransitStorage/CapacityLabel: label \"Free space: 22 of 40\"", s[4]);
            Assert.Contains("Warehouse/Modules/Container/ModuleInfoPrefab(Clone)[2]" + repair, s[5]);
        }
    }
}
