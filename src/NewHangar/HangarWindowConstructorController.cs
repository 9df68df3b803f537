/*
 * Fills and runs the three-tab constructor window for one robot. Prepare runs once, from Start or
 * from the first Init or OnClicked. It finds the scene's HangarNewController, makes sure there are
 * tab buttons wired to OnClicked, and hands the tab controllers their click callbacks. Init then
 * clears each tab and refills it from the robot's parts, guns and internal modules. Slot clicks
 * come back through OnClickDetail, OnClickGun or straight to OpenWarehouse, and all of them reach
 * OpenWarehouse. Tab clicks switch pages and can move the tutorial forward.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace NewHangar
{
    /// <summary>
    /// The hangar's constructor window: three tabs (parts, guns, internal modules), each run by its
    /// own controller. Init fills the tabs from a robot; a click on a slot opens the hangar's
    /// warehouse for that kind of part. TabButtons is indexed by HangarTabConstructorController.enumTab.
    /// </summary>
    public class HangarWindowConstructorController : MonoBehaviour
    {
        /// <summary>
        /// Page roots of the three tabs; each must carry its tab's controller component, which the
        /// properties below look up.
        /// </summary>
        public GameObject DetailTab;
        public GameObject WeaponTab;
        public GameObject ModuleTab;
        /// <summary>
        /// Entry i drives tab page i. Prepare replaces the array with three generated buttons when
        /// it is null or has fewer than three entries.
        /// </summary>
        public GameObject[] TabButtons;

        // The weapon slot last clicked, 0..5 in WarbotWeaponController.EnumWeapon order.
        public int FixPointGun;

        /// <summary>
        /// Found once in Prepare. It stays null when the scene has no HangarNewController, and slot
        /// clicks then open nothing.
        /// </summary>
        private HangarNewController mHangar;
        /// <summary>
        /// Set at the start of Prepare, so every later call returns at once.
        /// </summary>
        private bool mPrepared;

        /// <summary>
        /// Each access calls GetComponent again; Init therefore keeps the result in a local.
        /// </summary>
        private WarbotDetailController Detail
        {
            get { return DetailTab.GetComponent<WarbotDetailController>(); }
        }

        private WarbotWeaponController Weapon
        {
            get { return WeaponTab.GetComponent<WarbotWeaponController>(); }
        }

        private WarbotModuleController Module
        {
            get { return ModuleTab.GetComponent<WarbotModuleController>(); }
        }

        private void Start()
        {
            Prepare();
        }

        /// <summary>
        /// Builds the slots of the three tabs once. Init may come before Start while the window is
        /// still closed, so both call this.
        /// </summary>
        private void Prepare()
        {
            if (mPrepared)
            {
                return;
            }
            mPrepared = true;
            mHangar = (HangarNewController)FindObjectOfType(typeof(HangarNewController));

            if (TabButtons == null || TabButtons.Length < 3)
            {
                TabButtons = new[] { MakeTabButton("DetailTabButton"), MakeTabButton("WeaponTabButton"), MakeTabButton("ModuleTabButton") };
            }
            // A button's position in the array sets its tab: 0 is DETAIL, 1 is WEAPON and 2 is
            // ITTERNAL_MODULE. A button without a tab controller gets one added.
            for (int i = 0; i < TabButtons.Length; i++)
            {
                HangarTabConstructorController tab = TabButtons[i].GetComponent<HangarTabConstructorController>();
                if (tab == null)
                {
                    tab = TabButtons[i].AddComponent<HangarTabConstructorController>();
                }
                tab.Tab = (HangarTabConstructorController.enumTab)i;
                tab.OnClicked = OnClicked;
            }

            // Only the parts and guns tabs receive the hangar, and only when the scene did not
            // assign one already.
            if (Detail.HangarNewController == null)
            {
                Detail.HangarNewController = mHangar;
            }
            if (Weapon.HangarNewController == null)
            {
                Weapon.HangarNewController = mHangar;
            }
            // The tabs are initialised before their click callbacks are assigned. Slot clicks on
            // the module tab go straight to OpenWarehouse, with no tutorial step.
            Detail.Init();
            Weapon.Init();
            Module.Init();
            Detail._OnClickDetail = OnClickDetail;
            Weapon._OnClickGun = OnClickGun;
            Module._OnClickModule = OpenWarehouse;
        }

        // A tab button for a window whose scene gives none, with the sprites FlashButtonControll uses.
        private GameObject MakeTabButton(string buttonName)
        {
            // NGUITools.AddChild parents the new button under this window.
            GameObject button = NGUITools.AddChild(gameObject);
            button.name = buttonName;
            HangarTabConstructorController tab = button.AddComponent<HangarTabConstructorController>();
            tab.Background = NGUITools.AddWidget<UISprite>(button);
            FlashButtonControll flash = button.AddComponent<FlashButtonControll>();
            flash.Background = tab.Background.gameObject;
            flash.Select = NGUITools.AddWidget<UISprite>(button).gameObject;
            // The Select sprite starts hidden, so the new button first shows only its background.
            NGUITools.SetActive(flash.Select, false);
            return button;
        }

        public void Init(Warbot warbot, WarbotInfo warbotInfo)
        {
            // Prepare runs first, so the tab controllers are initialised and wired even when Init
            // comes before Start.
            Prepare();

            WarbotDetailController detail = Detail;
            // Each tab is cleared before it is filled, so slots from a robot shown earlier do not
            // remain. A part the robot lacks simply adds nothing.
            detail.Clear();
            if (warbot.ChasisModuleInstance != null)
            {
                ChasisModuleInstance m = warbot.ChasisModuleInstance;
                detail.addInformation(TargetModule.Chasis, m.Id, m.ModuleId, TierOf(m.Tier), m);
            }
            if (warbot.BodyModuleInstance != null)
            {
                BodyModuleInstance m = warbot.BodyModuleInstance;
                detail.addInformation(TargetModule.Body, m.Id, m.ModuleId, TierOf(m.Tier), m);
            }
            if (warbot.LeftHandModuleInstance != null)
            {
                HandModuleInstance m = warbot.LeftHandModuleInstance;
                detail.addInformation(TargetModule.LeftHand, m.Id, m.ModuleId, TierOf(m.Tier), m);
            }
            if (warbot.RightHandModuleInstance != null)
            {
                HandModuleInstance m = warbot.RightHandModuleInstance;
                detail.addInformation(TargetModule.RightHand, m.Id, m.ModuleId, TierOf(m.Tier), m);
            }
            if (warbot.ScannerModuleInstance != null)
            {
                ScannerModuleInstance m = warbot.ScannerModuleInstance;
                detail.addInformation(TargetModule.Scanner, m.Id, m.ModuleId, TierOf(m.Tier), m);
            }
            // Check runs only after all five parts are added, so it sees the complete set.
            detail.Check();

            // Slot order LeftUp..RightDown holds the fix points "OMKHFD" (see HangarNewController).
            WarbotWeaponController weapon = Weapon;
            weapon.Clear();
            weapon.addInformation(WarbotWeaponController.EnumWeapon.LeftUp, warbot.GunO);
            weapon.addInformation(WarbotWeaponController.EnumWeapon.LeftCenter, warbot.GunM);
            weapon.addInformation(WarbotWeaponController.EnumWeapon.LeftDown, warbot.GunK);
            weapon.addInformation(WarbotWeaponController.EnumWeapon.RightUp, warbot.GunH);
            weapon.addInformation(WarbotWeaponController.EnumWeapon.RightCenter, warbot.GunF);
            weapon.addInformation(WarbotWeaponController.EnumWeapon.RightDown, warbot.GunD);
            // The gun check gets the hands' information from the detail tab, right hand first, so
            // it must run after the detail tab is filled.
            weapon.Check(detail.GetInformation(TargetModule.RightHand), detail.GetInformation(TargetModule.LeftHand));

            WarbotModuleController module = Module;
            module.Clear();
            // Without a body the robot offers no internal module slots, and the count is 0.
            module.SetCountActiveModule(warbot.BodyModuleInstance != null ? warbot.BodyModuleInstance.MaxInternalModulesCount : 0);
            if (warbot.InternalModulesInfo != null)
            {
                for (int i = 0; i < warbot.InternalModulesInfo.Count; i++)
                {
                    // The list index becomes the slot index, so the first entry lands in slot 0.
                    module.addInformation(warbot.InternalModulesInfo[i], i);
                }
            }
            module.SetStatus(warbot, warbotInfo);
        }

        /// <summary>
        /// A module without a tier shows tier 0; otherwise the enum's integer value is used.
        /// </summary>
        private static int TierOf(TierEnum? tier)
        {
            return tier.HasValue ? (int)tier.Value : 0;
        }

        /// <summary>
        /// Shows the tab's page and marks its button. The tutorial steps that wait for a tab move on
        /// here.
        /// </summary>
        public void OnClicked(HangarTabConstructorController.enumTab tab)
        {
            // Prepare makes sure TabButtons exists before it is indexed below.
            Prepare();
            // After these three calls exactly one page is active.
            NGUITools.SetActive(DetailTab, tab == HangarTabConstructorController.enumTab.DETAIL);
            NGUITools.SetActive(WeaponTab, tab == HangarTabConstructorController.enumTab.WEAPON);
            NGUITools.SetActive(ModuleTab, tab == HangarTabConstructorController.enumTab.ITTERNAL_MODULE);
            for (int i = 0; i < TabButtons.Length; i++)
            {
                // The button whose index equals the tab's value is drawn selected. For example,
                // WEAPON (1) lights TabButtons[1].
                TabButtons[i].GetComponent<HangarTabConstructorController>().SetSelected(i == (int)tab);
            }

            // Page switching is the same with or without a tutorial. A step advances only when the
            // current step is the one waiting for this tab, and the DETAIL tab advances none.
            if (!Context.IsActiveTutorial)
            {
                return;
            }
            TutorialController tutorial = Context.ServiceGO.GetComponent<TutorialController>();
            if (tab == HangarTabConstructorController.enumTab.WEAPON)
            {
                if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_OPEN_WEAPON_TAB)
                {
                    tutorial.SetTutorialKey(TutorialController.eTutorial.HANGAR_1_SELECT_WEAPON_SLOT);
                }
                else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_CLICK_WEAPON_TAB)
                {
                    tutorial.SetTutorialKey(TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON);
                }
            }
            else if (tab == HangarTabConstructorController.enumTab.ITTERNAL_MODULE
                     && Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_TAB)
            {
                tutorial.SetTutorialKey(TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_SLOT);
            }
        }

        // The second robot's tutorial steps that wait for the chassis or body slot move on when it is clicked.
        private void OnClickDetail(TargetModule target, WarehouseItem item)
        {
            if (Context.IsActiveTutorial)
            {
                if (target == TargetModule.Chasis && Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK);
                }
                else if (target == TargetModule.Body && Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_BODY)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK);
                }
            }
            // The warehouse opens whether or not a tutorial step advanced.
            OpenWarehouse(target, item);
        }

        private void OnClickGun(int index, TargetModule target, WarehouseItem item)
        {
            // Stored before the warehouse opens, so FixPointGun already names this slot while the
            // warehouse is shown.
            FixPointGun = index;
            OpenWarehouse(target, item);
        }

        // The hangar has wired its warehouse panel to install and uninstall; item is what the slot holds.
        private void OpenWarehouse(TargetModule target, WarehouseItem item)
        {
            // Without a hangar found in Prepare, the click is ignored.
            if (mHangar != null)
            {
                mHangar.WarehouseHangarNewController.Show(target, item);
            }
        }
    }
}
