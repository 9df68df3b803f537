/*
 * Each test creates a new character, plays a script on Production or Research and then reads the
 * screens it dumped. Scripts are put together from string.Format templates: SelectWeapon takes a
 * category suffix, Slot a 1-based research slot. Tier2 and ResearchButton are reused so a test can
 * start, pause or resume research. Seconds and FreeSpace turn label text into numbers for range
 * checks where timing varies.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Warbots.Tests
{
    // The Production and Research screens from the Bridge header, run from the start against the server stand-in.
    [Collection("Server")]
    public class ProductionResearchTests
    {
        private const string NewCharacter = "wait CreateCharacter\ntype Input {0}\nclick CreateButton\nwait Bridge\nwait 1\n";

        // Opens the scheme selector, shows a weapon category's schemes and selects its one scheme.
        private const string SelectWeapon = "click SelectedSchemeController\nwait 1\nclick WEAPONS\nwait 1\nclick WEAPONS_{0}\nwait 1\n"
            + "screen\nclick _A_0\nclick SelectBtn\nwait 1\n";

        // Research, tier 2 (body_t2_medium in slot 1, researched in 4 s; chasis_t2_tracks in slot 2, 20 s).
        private const string Tier2 = "click ResearchButton\nwait Research\nwait 2\nclick PrefabButtonSpecilizationController(Clone)[2]\nwait 1\n";
        /// <summary>
        /// {0} is the 1-based index of a slot in the warbot research tree.
        /// </summary>
        private const string Slot = "click _ResearchWarbot/BaseSprite/PrefabResearchArmorController(Clone)[{0}]\nwait 1\n";
        /// <summary>
        /// The 020: button starts, pauses, resumes or goes to the workshop, depending on the
        /// research state its label shows.
        /// </summary>
        private const string ResearchButton = "click 020:/Button\nwait 1\n";

        /// <summary>
        /// Taking the fixture puts the class in the "Server" collection's setup; nothing is kept.
        /// </summary>
        public ProductionResearchTests(ServerFixture fixture)
        {
        }

        /// <summary>
        /// Each call is a separate account with a random 9-character name, and the script always
        /// ends with quit.
        /// </summary>
        private static string Run(string script)
        {
            string name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return Player.Run(string.Format(NewCharacter, name) + script + "quit\n");
        }

        private static int Seconds(string screen, string label)
        {
            // Reads the digits between the escaped label and the closing s"; a timer shown as
            // "...[ffffff]14s" gives 14.
            return int.Parse(Regex.Match(screen, Regex.Escape(label) + "(\\d+)s\"").Groups[1].Value);
        }

        private static int FreeSpace(string screen)
        {
            // Reads the first count in a "Free space: N of M" label.
            return int.Parse(Regex.Match(screen, "CapacityLabel: label \"Free space: (\\d+)").Groups[1].Value);
        }

        [Fact]
        public void TwoProducedModulesCostTheirPriceAndGoToTheWarehouse()
        {
            // The Warehouse level has no header: a fresh account's warehouse is read in a run of its own.
            int before = FreeSpace(Run("click WarehouseButton\nwait Warehouse\nwait 2\nscreen\n"));
            // Snapshots: 1 the machine gun scheme list; 2 the selected scheme; 3 twelve seconds
            // after producing two; 4 the warehouse's impacts after Napalm is produced too.
            string log = Run("click ProductionButton\nwait Production\nwait 1\n" + string.Format(SelectWeapon, "MACHINE_GUNS") + "screen\n"
                + "click Plus\nclick ProduceBtn\nwait 12\nscreen\nclick SelectedSchemeController\nwait 1\nclick IMPACTS\nwait 1\nclick _A_1\nclick SelectBtn\nwait 1\n"
                + "click ProduceBtn\nwait 6\nclick WarehouseButton\nwait Warehouse\nwait 2\nclick ContentItems/IMPACTS\nwait 1\nscreen\n");
            string[] screens = log.Split("> screen");
            // Four snapshots give five parts.
            Assert.Equal(5, screens.Length);
            Assert.Contains("ContentItems/BODIES/Label: label \"Bodies\"", screens[1]);
            Assert.Contains("ContentItems/WEAPONS_CANNONS/Label: label \"Cannons\"", screens[1]);
            Assert.Contains("Schemes/WbPanel/_A_0/Title: label \"Machine gun\"", screens[1]);
            Assert.Contains("SelectedSchemeController/SchemeName: label \"Machine gun\"", screens[2]);
            Assert.Contains("Price/OrePrice: label \"100\"", screens[2]);
            Assert.Contains("Price/GasPrice: label \"50\"", screens[2]);
            // One Plus makes two machine guns, at 100 ore and 50 gas each: 1000 - 200 = 800 ore
            // and 1000 - 100 = 900 gas.
            Assert.Contains("MainPlayerStatsController/Ore: label \"800\"", screens[3]);
            Assert.Contains("MainPlayerStatsController/Gas: label \"900\"", screens[3]);
            // The warehouse ends with two fewer free places than a new account's.
            Assert.Equal(before - 2, FreeSpace(screens[4]));
            // The second scheme of a group (Napalm after the energy cartridge) is chosen and produced too.
            Assert.Contains("Warehouse/Modules/Container/ModuleInfoPrefab(Clone)[2]/Title: label \"Napalm\\n\"", screens[4]);
            Assert.Contains("Warehouse/Modules/Container/ModuleInfoPrefab(Clone)[2]/CountNumber: label \"4\"", screens[4]);
        }

        [Fact]
        public void ProducingMoreThanTheOreAllowsShowsTheShortage()
        {
            // Two Plus clicks ask for three cannons, whose 1.2K ore is more than the 1000 held.
            string log = Run("click ProductionButton\nwait Production\nwait 1\n" + string.Format(SelectWeapon, "CANNONS")
                + "click Plus\nclick Plus\nclick ProduceBtn\nwait 1\nscreen\n");
            Assert.Contains("Price/OrePrice: label \"[FF0000]1.2K[-]\"", log);
            Assert.Contains("GameMessageResourcesController/Label: label \"Not enough ore\"", log);
            Assert.Contains("GameMessageResourcesController/Texture: texture \"ore\"", log);
            // The refused order spends no ore.
            Assert.Contains("MainPlayerStatsController/Ore: label \"1000\"", log);
        }

        [Fact]
        public void ResearchTreeShowsTheModulesAndTheirGrades()
        {
            // Snapshots: 1 the warbot tree; 2 slot 7's card; 3 a weapon grade's card after grade
            // [4] was started; 4 the warning when grade [1] is started as well; 5 tier 2 of the
            // armor tree.
            string log = Run("click ResearchButton\nwait Research\nwait 2\nscreen\n" + string.Format(Slot, 7) + "screen\nclick ButtonWeapon\nwait 1\n"
                + "click _ResearchWeaponTree/BaseSprite/PrefabResearchArmorController(Clone)[1]\nwait 1\nclick PrefabResearchGrid(Clone)[4]\nwait 1\nclick 030:/Button\nwait 1\n"
                + "click PrefabResearchGrid(Clone)[1]\nwait 1\nscreen\nclick 030:/Button\nwait 1\nscreen\n"
                + "click ButtonArmor\nwait 1\nclick PrefabButtonSpecilizationController(Clone)[2]\nwait 1\nscreen\n");
            string[] screens = log.Split("> screen");
            // Five snapshots give six parts.
            Assert.Equal(6, screens.Length);
            Assert.Contains("PrefabResearchArmorController(Clone)[1]/BaseTexture: texture \"blueprint_scanner_t1_basic\"", screens[1]);
            // Three modules of each kind a tier: scanners, hands, bodies, chassis.
            Assert.Contains("PrefabResearchArmorController(Clone)[10]/BaseTexture: texture \"blueprint_chasis_t1_wheels\"", screens[1]);
            Assert.Contains("PrefabResearchArmorController(Clone)[11]/BaseTexture: texture \"blueprint_chasis_t1_offroad\"", screens[1]);
            Assert.Contains("_ResearchWarbot/ResearchCount: label \"[66c8be]Grade [ffffff]4\\n[66c8be]Total grades [ffffff]2\"", screens[1]);
            Assert.Contains("Container/001:/uiLabel: label \"Light body\"", screens[2]);
            Assert.Contains("Container/003:/Container/1/labelText: label \"150 HP\"", screens[2]);
            Assert.Contains("Container/019:/Text: label \"Research available\"", screens[2]);
            Assert.Contains("Container/001:/uiLabel: label \"Accuracy 1\"", screens[3]);
            Assert.Contains("[ffffff]-5%", screens[3]);
            Assert.Contains("Container/006:/Container/1/labelText: label \"50\"", screens[3]);
            Assert.Contains("Container/008:/Sec: label \"4s\"", screens[3]);
            Assert.Contains("PrefabResearchGrid(Clone)[2]/Background: sprite \"frame_for_grade_03\"", screens[3]);
            // Asked while "Range 1" runs, the warning names the running grade.
            Assert.Contains("_ResearchWarningDialog/TextDescription: label \"Machine gun\\n[66c8be]Range 1\"", screens[4]);
            // Tier 2 has two modules: the tier-1 modules of the slots after them are not left showing.
            Assert.Contains("PrefabResearchArmorController(Clone)[1]/BaseTexture: texture \"blueprint_body_t2_medium\"", screens[5]);
            Assert.Contains("PrefabResearchArmorController(Clone)[2]/BaseTexture: texture \"blueprint_chasis_t2_tracks\"", screens[5]);
            Assert.DoesNotContain("_ResearchWarbot/BaseSprite/PrefabResearchArmorController(Clone)[3]/", screens[5]);
            Assert.DoesNotContain("blueprint_scanner_t1_long", screens[5]);
        }

        [Fact]
        public void StartedResearchCountsDownPausesAndWarnsOfASecond()
        {
            // Between the pause and the second start the screen is left, so the timer comes back from the server.
            string log = Run(Tier2 + string.Format(Slot, 2) + ResearchButton + "wait 1\nscreen\n" + ResearchButton
                + "click ProductionButton\nwait Production\nwait 2\n" + Tier2 + string.Format(Slot, 2) + "screen\n"
                + ResearchButton + string.Format(Slot, 1) + ResearchButton + "screen\n");
            string[] screens = log.Split("> screen");
            Assert.Equal(4, screens.Length);
            const string timer = "Container/019:/Text: label \"[66c8be]Research :\\n [ffffff]";
            // A 20-second research read after the clicks and the wait must show 10 to 19 seconds.
            Assert.InRange(Seconds(screens[1], timer), 10, 19);
            Assert.Contains("Container/020:/Text: label \"Pause\"", screens[1]);
            // Starting the research leaves 900 of the 1000 ore.
            Assert.Contains("MainPlayerStatsController/Ore: label \"900\"", screens[1]);
            int paused = Seconds(screens[2], timer);
            // The paused time may be up to 2 seconds below the first reading, covering the time
            // between that snapshot and the pause.
            Assert.InRange(paused, Seconds(screens[1], timer) - 2, 19);
            Assert.Contains("Container/020:/Text: label \"Resume\"", screens[2]);
            Assert.Contains("_ResearchWarningDialog/TextDescription: label \"Tracked chassis\"", screens[3]);
            Assert.InRange(Seconds(screens[3], "_ResearchWarningDialog/TextTime: label \"Time left: "), 1, paused);
            // Asking for a second research spends no more ore.
            Assert.Contains("MainPlayerStatsController/Ore: label \"900\"", screens[3]);
        }

        [Fact]
        public void FinishedResearchMakesTheSchemeProducible()
        {
            // The body takes 4 seconds, so after wait 6 it is done. Snapshots: 1 the finished
            // card; 2 Production, opened from the card's button.
            string log = Run(Tier2 + string.Format(Slot, 1) + ResearchButton + "wait 6\nscreen\nclick 020:/Button\nwait Production\nwait 2\nscreen\n");
            string[] screens = log.Split("> screen");
            Assert.Equal(3, screens.Length);
            Assert.Contains("Container/019:/Text: label \"Research available\"", screens[1]);
            Assert.Contains("Container/020:/Text: label \"Go to the workshop\"", screens[1]);
            Assert.Contains("SelectedSchemeController/SchemeName: label \"Medium body\"", screens[2]);
            Assert.Contains("Price/OrePrice: label \"400\"", screens[2]);
            Assert.Contains("Price/GasPrice: label \"250\"", screens[2]);
        }
    }
}
