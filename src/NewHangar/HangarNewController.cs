/*
 * Runs the hangar screen, where the player picks a robot, fits it in a constructor window, repairs
 * it and buys extra slots. Start takes the game connection's hangar, maintenance and log services
 * and hands callbacks to the list, info panel, constructor tabs, warehouse and repair window.
 * Those callbacks call the services, and the server results feed back through UpdateWarbotInfo
 * into the selected slot, the 3D model and the constructor. _SelectedWarbotSlot and GarageIndex
 * are shared state: selecting a robot or starting maintenance sets them, and every later install,
 * uninstall or finish call reads them. Tutorial steps in Context.CurrentTutorial advance at set
 * actions, and Wait then re-initialises the tutorial key.
 */
using System;
using NewSoundManager;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Service;
using UnityEngine;

namespace NewHangar
{
    public class HangarNewController : MonoBehaviour
    {
        /// <summary>
        /// Scene references filled in the Unity inspector. Start writes callbacks into the list,
        /// info, constructor, repair and warehouse controllers, so those must be assigned before
        /// the scene starts.
        /// </summary>
        public WarbotListController WarbotListController;
        public WarbotInfoController WarbotInfoController;
        public HangarWindowConstructorController HangarWindowConstructorController;
        public WarbotWeaponController WarbotWeaponController;
        public WarbotModuleController WarbotModuleController;
        /// <summary>
        /// Shown per chassis tier in OnWarbotSelected after all shadows are hidden.
        /// </summary>
        public HangarShadow hangarShadow;
        /// <summary>
        /// IsBloked is set true while a robot is in maintenance and false once it is finished; the
        /// RotationBot button toggles automatic rotation.
        /// </summary>
        public HangarMouseOrbit HangarMouseOrbit;
        /// <summary>
        /// One name dialog serves both creating a robot and renaming one; the state argument and
        /// the accept callback passed to Show tell the two apart.
        /// </summary>
        public ConfirmNewWarbotPanelController ConfirmNewWarbot;
        public RepairWindowController RepairWindowController;
        public WarehouseHangarNewController WarehouseHangarNewController;

        public GameObject RenameButton;
        public GameObject RotationBot;

        /// <summary>
        /// Parent for the large 3D model of the selected robot; its children are destroyed and
        /// replaced on each selection.
        /// </summary>
        public Transform Center3DBigWarbot;
        public Transform CenterBigModel;
        public Transform Left;
        public Transform Right;
        public Transform UICamera;

        /// <summary>
        /// Game connection taken in Start and dropped in OnDestroy; Start throws if it is not
        /// logged in.
        /// </summary>
        private Net.Galreto.Warbots.Server.Connection.Connection _conn;
        private HangarService _hangar;
        private MaintenanceService _maintenance;
        private OtherService _otherService;

        /// <summary>
        /// Garage slot of the robot in maintenance, or -1 for none. OnStartMaintenanceDone and
        /// CheckGarage set it, and it is passed to every install, uninstall and finish request.
        /// </summary>
        private int GarageIndex = -1;

        /// <summary>
        /// Slot whose robot is shown in the info panel and constructor. It is null until a robot is
        /// selected, and rename, teleport, constructor and refresh code read it without a null
        /// check.
        /// </summary>
        private HangarSlot _SelectedWarbotSlot;
        /// <summary>
        /// Model built by the last OnWarbotSelected; OnRepairBot resets its damage look.
        /// </summary>
        private GameObject BigWarbot;

        /// <summary>
        /// Slot captured when a repair cost is requested, so the repair result is written to that
        /// slot even if the selection changed meanwhile.
        /// </summary>
        private HangarSlot SaveRepairSlot;
        /// <summary>
        /// GetRepairButton returns early while this is true; the repair callbacks reset it to
        /// false.
        /// </summary>
        private bool IsRepairs;
        /// <summary>
        /// Name of the robot whose repair cost was last requested; every RepairBot call sends this
        /// name.
        /// </summary>
        private string mSaveNameWarbots;
        private long mSaveWarbotCostRepair;
        /// <summary>
        /// Cost from the last successful cost request; null while a request is pending or after a
        /// failed one, which makes ClickRepair do nothing.
        /// </summary>
        private RepairCostDTO mRepairCostDto;

        /// <summary>
        /// Name that UpdateWarbotsComplete looks up after the list reloads. It is set on creation,
        /// or in Start from the tutorial when the second robot's build is resumed.
        /// </summary>
        private string mSaveNameCreateWarbot;

        /// <summary>
        /// True when the tutorial controller's key list matches Tutorial_2, checked once in Start.
        /// </summary>
        public bool IsSecondTutorial;

        /// <summary>
        /// Unity calls this when the component is destroyed. Clear is called on the two services
        /// taken in Start, then the references are nulled; the null checks cover destruction before
        /// Start ran.
        /// </summary>
        public void OnDestroy()
        {
            if (_maintenance != null)
            {
                _maintenance.Clear();
                _maintenance = null;
            }
            if (_hangar != null)
            {
                _hangar.Clear();
                _hangar = null;
            }
            if (_conn != null)
            {
                _conn = null;
            }
        }

        /// <summary>
        /// Order matters: tutorial hooks are set first, then the connection is required, then every
        /// UI callback is wired. Last, the initial layout is set with the list shown, the
        /// constructor parked closed and the info panel hidden.
        /// </summary>
        public void Start()
        {

            if (Context.IsActiveTutorial)
            {

                // A match against the second tutorial's key list marks this visit as the second
                // tutorial; ClickConstructor and ClickCompleteButton use the same test to restrict
                // clicks.
                if (Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2))
                {
                    IsSecondTutorial = true;
                }
                // A restart during the second robot's build opens its constructor again once the list is loaded.
                if (Context.CurrentTutorial >= TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS &&
                    Context.CurrentTutorial <= TutorialController.eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR)
                {
                    // The saved name plus the OnUpdateComplete hook make UpdateWarbotsComplete
                    // select that robot and reopen its constructor as soon as the list has loaded.
                    mSaveNameCreateWarbot = Context.ServiceGO.GetComponent<TutorialController>().GetNameSecondWarbot();
                    WarbotListController.OnUpdateComplete = UpdateWarbotsComplete;
                }
                // Re-initialises the tutorial key from a coroutine after a zero-second wait, not
                // inside Start itself.
                StartCoroutine(Wait(0));
                Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
            }

            // If the connection is not logged in, the SystemException ends Start here and none of
            // the UI callbacks below are wired.
            _conn = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

            if (!_conn.IsLogined)
            {
                throw new SystemException("not login");
            }

            _hangar = _conn.HangarService;
            _maintenance = _conn.MaintenanceService;
            _otherService = _conn.OtherService;

            // WarbotListController init
            WarbotListController._OnBuySlotClicked = OnBuySlotClicked;
            WarbotListController._OnEmptySlotClicked = OnEmptySlotClicked;
            WarbotListController._OnWarbotSelected = OnWarbotSelected;
            WarbotListController._OnDoubleClickWarbotSlot = OnDoubleClickWarbotSlot;
            // The list window and the constructor window report to the same OnCompleteWork, which
            // tells them apart by component and swaps them when one finishes closing.
            WarbotListController.GetComponent<MoveWindow>().OnCompleteWork = OnCompleteWork;

            //UIEventListner
            UIEventListener.Get(RenameButton).onClick = OnRenameButtonClick;
            UIEventListener.Get(WarbotInfoController.RepairButton).onClick = ClickRepair;
            UIEventListener.Get(WarbotInfoController.ConstructorButton).onClick = ClickConstructor;
            UIEventListener.Get(WarbotInfoController.CompleteButton).onClick = ClickCompleteButton;

            //WarbotInfoController init
            WarbotInfoController.OnGetRepairCost = GetRepairButton;
            WarbotInfoController.Init();

            //HangarWindowConstructorController init
            HangarWindowConstructorController.GetComponent<MoveWindow>().OnCompleteWork = OnCompleteWork;
            // Delete buttons on the detail, weapon and module tabs go straight to the uninstall
            // requests.
            HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()._OnDeleteDetail = OnDeleteDetail;
            HangarWindowConstructorController.WeaponTab.GetComponent<WarbotWeaponController>()._OnDeleteGun = OnDeleteGun;
            HangarWindowConstructorController.ModuleTab.GetComponent<WarbotModuleController>()._OnDeleteModule = OnDeleteInternalModule;
            HangarWindowConstructorController.ModuleTab.GetComponent<WarbotModuleController>().TeleportationButton.GetComponent<TeleportationButtonController>().OnClicked =
                OnActiveTeleportation;

            // The two payment choices of the repair window map to RepairBot modes: OnActionGasOre
            // sends 1 and OnActionGold sends 2.
            RepairWindowController.OnActionGasOre = OnActionGasOre;
            RepairWindowController.OnActionGold = OnActionGold;

            WarbotInfoController.Show(false);
            // SetPositionMovie sets the start positions without animation, so no OnCompleteWork
            // fires for them.
            WarbotListController.GetComponent<MoveWindow>().SetPositionMovie(MoveWindow.EnumMoveWindow.Show);
            HangarWindowConstructorController.GetComponent<MoveWindow>().SetPositionMovie(MoveWindow.EnumMoveWindow.Close);
            NGUITools.SetActive(WarbotListController.gameObject, true);
            IsRepairs = false;


            //warehouseHangarNew
            WarehouseHangarNewController.OnModuleSelected = OnInstallModule;
            WarehouseHangarNewController.OnUnistallModule = OnUnistallModule;
            WarehouseHangarNewController.OnGetInformationInternalModule = OnGetInformationInternalModule;

            UIEventListener.Get(RotationBot).onClick = OnAddRotationBot;
        }

        /// <summary>
        /// Flips the camera's automatic rotation from its current state.
        /// </summary>
        private void OnAddRotationBot(GameObject go)
        {
            HangarMouseOrbit.AutomaticCameraRotation(!HangarMouseOrbit.IsAutomatic);
        }

        /// <summary>
        /// Maps a numeric fix-point index to the one-letter point the server expects by taking that
        /// character of the string: index 0 gives "O" and index 1 gives "M". An index outside 0 to
        /// 5 throws IndexOutOfRangeException.
        /// </summary>
        private string FixPointIndexToPoint(int Index)
        {
            string fix = "OMKHFD";
            return fix[Index].ToString();
        }

        /// <summary>
        /// Asks the server for full details of the internal module picked in the warehouse. The
        /// picked item is captured first, and the response is applied only if that same item is
        /// still current, so a late reply for an earlier pick is dropped. Nothing is sent for a
        /// null pick or for an item that is not an internal module summary.
        /// </summary>
        private void OnGetInformationInternalModule()
        {
            if (WarehouseHangarNewController.mCurrentItem == null)
            {
                return;
            }

            if (WarehouseHangarNewController.mCurrentItem.Instance is InternalModuleInstanceInfoDTO)
            {
                string instanceID = ((InternalModuleInstanceInfoDTO)WarehouseHangarNewController.mCurrentItem.Instance).InstanceId;
                Debug.Log("Module Instance := " + instanceID);
                var requestedItem = WarehouseHangarNewController.mCurrentItem;
                _maintenance.GetInternalModule(GarageIndex, instanceID, o =>
                {
                    if (WarehouseHangarNewController.mCurrentItem == requestedItem)
                    {
                        ActionGetInternalModule(o);
                    }
                });
            }
        }

        /// <summary>
        /// Swaps the item's summary DTO for the detailed object from the server. The type check
        /// means that once the swap has happened, a repeated response leaves the item alone, unless
        /// the server returns the summary type again.
        /// </summary>
        private void ActionGetInternalModule(object o)
        {
            if (WarehouseHangarNewController.mCurrentItem == null)
            {
                return;
            }

            if (o is ShieldModuleInstance)
            {
                Debug.Log("TRUE INFO");
            }

            if (WarehouseHangarNewController.mCurrentItem.Instance is InternalModuleInstanceInfoDTO)
            {
                WarehouseHangarNewController.mCurrentItem.Instance = o;
            }

        }

        /// <summary>
        /// The index is converted to a letter before the request; the log line goes out when the
        /// request is sent, not when it succeeds.
        /// </summary>
        private void OnDeleteGun(int FixPointIndex)
        {
            string fixPoint = FixPointIndexToPoint(FixPointIndex);
            _maintenance.UninstallGun(GarageIndex, fixPoint, OnUninstallGunDone, OnUninstallModuleError);
            _otherService.SendLog("Unistall Garage := " + GarageIndex + " Gun point := " + fixPoint);
        }

        /// <summary>
        /// Removes a body part (chassis, body, hand or scanner) from the robot in the current
        /// garage; the server's reply refreshes the slot through OnUninstallModuleDone.
        /// </summary>
        private void OnDeleteDetail(TargetModule targetModule)
        {
            _maintenance.UninstallModule(targetModule, GarageIndex, OnUninstallModuleDone, OnUninstallModuleError);
            _otherService.SendLog("Unistall Garage := " + GarageIndex + " Module target := " + targetModule);
        }

        /// <summary>
        /// Gun and body-part uninstall errors both land here. An error string E is shown through
        /// the localization key "HANGAR_" + E.
        /// </summary>
        private void OnUninstallModuleError(string error)
        {
            Debug.Log("Error uninstall Internal module := " + error);
            MsgBox.ShowError(Localization.Localize("HANGAR_" + error), MsgBoxButtons.OK, null);
            _otherService.SendLog("Unistall Module Error := " + error);
        }

        /// <summary>
        /// Internal modules are removed by their module id, not by a fix point.
        /// </summary>
        private void OnDeleteInternalModule(string moduleId)
        {
            Debug.Log("Module ID := " + moduleId);
            _maintenance.UninstallInternalModule(GarageIndex, moduleId, OnUninstallInternalModuleDone, OnUninstallInternalModuleError);
            _otherService.SendLog("Unistall Garage := " + GarageIndex + " Internal module, moduleId := " + moduleId);
        }

        /// <summary>
        /// Each successful mutation hands the returned robot and info to UpdateWarbotInfo, which
        /// redraws everything that depends on the selected slot.
        /// </summary>
        private void OnUninstallInternalModuleDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done uninstall internal Module ");
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Unistall internal module Done!");
        }

        private void OnUninstallInternalModuleError(string error)
        {
            Debug.Log("Error uninstall Internal module := " + error);
            MsgBox.ShowError(Localization.Localize("HANGAR_" + error), MsgBoxButtons.OK, null);
            _otherService.SendLog("Unistall internal module error := " + error);
        }

        private void OnUninstallGunDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done Uninstall");
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Unistall Gun Done!");
        }

        private void OnUninstallModuleDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done Uninstall");
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Unistall Module Done!");
        }

        /// <summary>
        /// Installs a warehouse item into the constructor's current target. Guns go to the weapon
        /// tab's chosen fix point as a letter, internal modules go to the module tab's slot index,
        /// and any other target goes to InstallModule. Tutorial steps move on when the request is
        /// sent, not when the server confirms it. The click sound plays for every non-null item.
        /// </summary>
        private void OnInstallModule(TargetModule targetModule, WarehouseItem warehouseItem)
        {
            if (warehouseItem == null)
            {
                return;
            }
            if (targetModule == TargetModule.Guns)
            {
                // FixPointGun is converted the same way as a delete index; for example, index 1
                // gives fix point "M".
                string fixPoint = FixPointIndexToPoint(HangarWindowConstructorController.FixPointGun);
                Debug.Log("SLOT := " + fixPoint);

                _maintenance.InstallGun(GarageIndex, warehouseItem.Id, fixPoint, OnInstallGunDone, OnInstallGunError);
                _otherService.SendLog("Install Guns, Garage := " + GarageIndex + ", weapon point := " + fixPoint + ", weaponId := " + warehouseItem.Id);

                // Fitting a gun closes the weapon step of the first or second tutorial; the next
                // step then flashes the Complete button through OnActionInitTutorialKey.
                if (Context.IsActiveTutorial)
                {
                    if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_INSTAL_WEAPON)
                    {
                        Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT;
                        StartCoroutine(Wait(0));
                    }
                    else
                    {
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR;
                            StartCoroutine(Wait(0));
                        }
                    }
                }
            }
            else
            {
                if (targetModule == TargetModule.InternalModule)
                {
                    if (Context.IsActiveTutorial)
                    {
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_WAREHOUSE)
                        {
                            // Jumps the fourth tutorial straight to its complete-constructor step.
                            Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_4_COMPLETE_CONSTRUCTOR);
                        }
                    }

                    // The module tab's selected position is sent as the slot number for the
                    // internal module.
                    int constructorId = HangarWindowConstructorController.ModuleTab.GetComponent<WarbotModuleController>().IndexPositionInternalModule;
                    _maintenance.InstallInternalModule(GarageIndex, warehouseItem.Id, constructorId, OnInstallInternalModule, OnInstallInternalModuleError);
                    _otherService.SendLog("Install InternalModule, Garage := " + GarageIndex + ", module point := " + constructorId + ", InernalModuleId := " + warehouseItem.Id);
                }

                else
                {

                    // In the second tutorial, fitting the chassis moves the highlight to the body,
                    // and fitting the body moves it to the remaining details.
                    if (Context.IsActiveTutorial)
                    {
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_2_SHOW_BODY;
                            StartCoroutine(Wait(0));
                        }
                        else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_2_SHOW_ALL_DETAIL;
                            StartCoroutine(Wait(0));
                        }
                    }

                    _otherService.SendLog("Install Module, Garage := " + GarageIndex + ", module point := " + targetModule + ", moduleId := " + warehouseItem.Id);
                    _maintenance.InstallModule(targetModule, GarageIndex, warehouseItem.Id, OnInstallModuleDone, OnInstallModuleError);
                }
            }

            SoundButton.PlaySound("BUTTON_SOUND_ID_27");
        }

        /// <summary>
        /// Logs the error locally and to the server without showing a message box, unlike the gun
        /// and internal module install errors.
        /// </summary>
        private void OnInstallModuleError(string error)
        {
            Debug.LogError("error := " + error);
            _otherService.SendLog("Install Module, Error := " + error);
        }

        /// <summary>
        /// Routes a warehouse uninstall by target: the five body parts use OnDeleteDetail, guns use
        /// the weapon controller's last clicked index, and internal modules use the item's id.
        /// Other targets do nothing.
        /// </summary>
        private void OnUnistallModule(TargetModule targetModule, WarehouseItem witem)
        {
            if (targetModule == TargetModule.Body ||
                targetModule == TargetModule.Chasis ||
                targetModule == TargetModule.LeftHand ||
                targetModule == TargetModule.RightHand ||
                targetModule == TargetModule.Scanner)
            {
                // delete detail
                OnDeleteDetail(targetModule);
            }
            else if (targetModule == TargetModule.Guns)
            {
                OnDeleteGun(WarbotWeaponController.IndexWeaponToClick);
            }
            else if (targetModule == TargetModule.InternalModule)
            {
                // witem is dereferenced here, so an internal module uninstall needs a non-null
                // item.
                OnDeleteInternalModule(witem.Id);
            }
        }

        private void OnInstallInternalModuleError(string error)
        {
            Debug.Log("Error := " + error);
            MsgBox.ShowError(Localization.Localize("HANGAR_" + error), MsgBoxButtons.OK, null);
            _otherService.SendLog("Install Internalmodule, Error := " + error);
        }

        /// <summary>
        /// After a successful install the refreshed robot's gun slots are also logged through
        /// SendGunsSlot.
        /// </summary>
        private void OnInstallInternalModule(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done Install, Internall module");
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Install InternallModule, Done!");
            SendGunsSlot(warbot);
        }

        private void OnInstallGunError(string error)
        {
            Debug.Log("Error := " + error);
            MsgBox.ShowError(Localization.Localize("HANGAR_" + error), MsgBoxButtons.OK, null);
            _otherService.SendLog("Install Gun, Error := " + error);
        }

        private void OnInstallGunDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done install, Gun");
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Install Gun, Done");
            SendGunsSlot(warbot);
        }

        private void OnInstallModuleDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("Done install, Module");
            Debug.Log("Warbot Name := " + warbot.Name);
            UpdateWarbotInfo(warbot, warbotInfo);
            _otherService.SendLog("Install Module, Done");
            SendGunsSlot(warbot);
        }

        /// <summary>
        /// Builds one log line covering 14 gun fields in a fixed order, writing the module id for a
        /// filled slot and "None" for an empty one. For example: "GunD := None GunE := &lt;id&gt;
        /// ...".
        /// </summary>
        private void SendGunsSlot(Warbot warbot)
        {
            string log = "GunD := " + ((warbot.GunD != null) ? warbot.GunD.ModuleId : "None");
            log += " GunE := " + ((warbot.GunE != null) ? warbot.GunE.ModuleId : "None");
            log += " GunF := " + ((warbot.GunF != null) ? warbot.GunF.ModuleId : "None");
            log += " GunI := " + ((warbot.GunI != null) ? warbot.GunI.ModuleId : "None");
            log += " GunH := " + ((warbot.GunH != null) ? warbot.GunH.ModuleId : "None");
            log += " GunG := " + ((warbot.GunG != null) ? warbot.GunG.ModuleId : "None");
            log += " GunK := " + ((warbot.GunK != null) ? warbot.GunK.ModuleId : "None");
            log += " GunM := " + ((warbot.GunM != null) ? warbot.GunM.ModuleId : "None");
            log += " GunN := " + ((warbot.GunN != null) ? warbot.GunN.ModuleId : "None");
            log += " GunO := " + ((warbot.GunO != null) ? warbot.GunO.ModuleId : "None");
            log += " GunP := " + ((warbot.GunP != null) ? warbot.GunP.ModuleId : "None");
            log += " GunQ := " + ((warbot.GunQ != null) ? warbot.GunQ.ModuleId : "None");
            log += " GunY := " + ((warbot.GunY != null) ? warbot.GunY.ModuleId : "None");
            log += " GunZ := " + ((warbot.GunZ != null) ? warbot.GunZ.ModuleId : "None");
            _otherService.SendLog(log);
        }

        /// <summary>
        /// Toggles teleport for the selected robot by its name. The call passes no error callback,
        /// so a failure leaves the button state without a refresh.
        /// </summary>
        private void OnActiveTeleportation(bool active)
        {
            Debug.Log("teleportation button := " + active);
            _maintenance.TurnTeleport(_SelectedWarbotSlot.Warbot.Name, active, OnTurnTeleportDone);
        }

        private void OnTurnTeleportDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log(" On Turn teleport Done ");
            UpdateWarbotInfo(warbot, warbotInfo);
        }

        /// <summary>
        /// Common refresh after any server-side change. The slot is re-initialised with the
        /// returned robot and info, and OnWarbotSelected then rebuilds the 3D model, shadow and
        /// info panel. The constructor is re-initialised, and the Complete button is shown because
        /// the robot now has changes to finish.
        /// </summary>
        private void UpdateWarbotInfo(Warbot warbot, WarbotInfo warbotInfo)
        {
            _SelectedWarbotSlot.Init(warbot);
            _SelectedWarbotSlot.UpdateInfo(warbotInfo);
            OnWarbotSelected(_SelectedWarbotSlot);
            HangarWindowConstructorController.Init(_SelectedWarbotSlot.Warbot, _SelectedWarbotSlot.WarbotInfo);
            WarbotInfoController.ShowCompleteButton(true);
        }

        /// <summary>
        /// Runs when a MoveWindow animation ends, and only Close completions act. When the list has
        /// closed, the constructor is activated, slid in and opened on the DETAIL tab. When the
        /// constructor has closed, the list is brought back. The Complete and Constructor buttons
        /// are swapped to match each time.
        /// </summary>
        private void OnCompleteWork(GameObject gameObject, MoveWindow.EnumMoveWindow enumMoveWindow)
        {
            Debug.Log(gameObject);
            if (gameObject.GetComponent<WarbotListController>() == WarbotListController)
            {
                if (enumMoveWindow == MoveWindow.EnumMoveWindow.Close)
                {
                    Debug.Log("SHOW CONSTRUCTOR");

                    if (Context.IsActiveTutorial)
                    {
                        //repair
                        if (Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_REPAIR_1 ||
                            Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_REPAIR_2)
                        {
                            // Either repair tutorial step moves on to whatever the tutorial
                            // controller reports as the next key.
                            Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(Context.ServiceGO.GetComponent<TutorialController>().NextTutorialKey());
                        }

                        // After OPEN_CONSTRUCTOR changes to OPEN_WEAPON_TAB, the following checks
                        // no longer match, so only one transition happens per close.
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_OPEN_CONSTRUCTOR)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_1_OPEN_WEAPON_TAB;
                            StartCoroutine(Wait(0));
                        }
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_3_MESSAGE_NIRA)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.GOTO_MISSION_4;
                            StartCoroutine(Wait(0));
                        }
                        else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_WARBOT)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_TAB;
                            StartCoroutine(Wait(0));
                        }
                    }

                    // The constructor is activated before its Show animation starts, and the list
                    // is hidden and deactivated in the same pass.
                    NGUITools.SetActive(HangarWindowConstructorController.gameObject, true);
                    WarbotListController.Show(false);
                    NGUITools.SetActive(WarbotListController.gameObject, false);
                    HangarWindowConstructorController.GetComponent<MoveWindow>().SetMovie(MoveWindow.EnumMoveWindow.Show);
                    HangarWindowConstructorController.OnClicked(HangarTabConstructorController.enumTab.DETAIL);
                    WarbotInfoController.ShowCompleteButton(true);
                    WarbotInfoController.ShowConstructorButton(false);
                }
            }
            else if (gameObject.GetComponent<HangarWindowConstructorController>() == HangarWindowConstructorController)
            {
                if (enumMoveWindow == MoveWindow.EnumMoveWindow.Close)
                {
                    Debug.Log("SHOW LIST");
                    if (Context.IsActiveTutorial)
                    {
                        // Closing the constructor ends the constructor part of each hangar
                        // tutorial and hands over to its next step; the second tutorial also stops
                        // flashing the Complete button.
                        if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT)
                        {
                            Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_1_SHOW_NIRA_DIALOG_1;
                            StartCoroutine(Wait(0));
                        }
                        else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR)
                        {
                            WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
                            Context.CurrentTutorial = TutorialController.eTutorial.GOTO_MISSION_3;
                            StartCoroutine(Wait(0));
                        }
                        else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_COMPLETE_CONSTRUCTOR)
                        {
                            Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_4_MESSAGE_NIRA);
                        }
                    }

                    // Reverse of the list-closed branch: the constructor is deactivated, and the
                    // list is shown and slid back in.
                    NGUITools.SetActive(HangarWindowConstructorController.gameObject, false);
                    WarbotListController.Show(true);
                    NGUITools.SetActive(WarbotListController.gameObject, true);
                    WarbotListController.GetComponent<MoveWindow>().SetMovie(MoveWindow.EnumMoveWindow.Show);
                    WarbotInfoController.ShowCompleteButton(false);
                    WarbotInfoController.ShowConstructorButton(true);
                }

            }
        }

        //Кнопка с плюсиком
        private void OnEmptySlotClicked(GameObject go)
        {
            CheckGarage();

            if (GarageIndex != -1)
            {
                if (Context.ServiceGO != null &&
                    Context.ServiceGO.GetComponent<MainPanelObject>() != null)
                {
                    Context.ServiceGO.GetComponent<MainPanelObject>().SendMessageNira("Angar_2_Guide_GTFO", -1);
                }
                return;
            }

            ConfirmNewWarbot.Show(ConfirmNewWarbotPanelController.stateWarbotName.NewWarbot, WarbotListController.mvWarbotsName, AcceptNewWarbot);
        }

        /// <summary>
        /// Scans every list slot for one with the UnderConstruction banner and a garage index, and
        /// stores that index. It starts at -1, so the result stays -1 when no slot matches, and the
        /// last match wins if several do.
        /// </summary>
        private void CheckGarage()
        {
            GarageIndex = -1;
            var slots = WarbotListController.WarbotSlots._slots;
            foreach (var slot in slots)
            {
                if (slot.Value.Banner == WarbotSlotBanner.UnderConstruction
                    && slot.Value.WarbotInfo != null
                    && slot.Value.WarbotInfo.GarageIndex != null)
                {
                    GarageIndex = (int)slot.Value.WarbotInfo.GarageIndex;
                }
            }
            Debug.Log("Hangar Slot := " + GarageIndex);
        }

        /// <summary>
        /// On success WarbotCreated reloads the list; on failure CreateWarbotError shows a message.
        /// </summary>
        private void AcceptNewWarbot(string warbotName)
        {
            _hangar.CreateWarbot(warbotName, WarbotCreated, CreateWarbotError);
        }

        /// <summary>
        /// Opens the name dialog in rename mode, pre-filled with the selected slot's displayed
        /// name.
        /// </summary>
        private void OnRenameButtonClick(GameObject go)
        {
            ConfirmNewWarbot.Show(ConfirmNewWarbotPanelController.stateWarbotName.NewNameWarbot, WarbotListController.mvWarbotsName, AcceptNewNameWarbot);
            ConfirmNewWarbot.SetText(_SelectedWarbotSlot.Name.text);
        }

        /// <summary>
        /// The old name sent to the server is the model's Name, not the label text.
        /// </summary>
        private void AcceptNewNameWarbot(string warbotName)
        {
            _hangar.RenameWarbot(_SelectedWarbotSlot.Warbot.Name, warbotName, WarbotRename, WarbotRenameError);
        }

        /// <summary>
        /// The names list must be updated first, because entries are found by comparing them with
        /// the label's old text before the label changes. Every entry equal to the old text is
        /// replaced. For example, renaming "A" to "B" turns ["A","C"] into ["B","C"].
        /// </summary>
        private void WarbotRename(string warbotName)
        {
            for (int i = 0; i < WarbotListController.mvWarbotsName.Count; i++)
            {
                if (WarbotListController.mvWarbotsName[i] == _SelectedWarbotSlot.Name.text)
                {
                    WarbotListController.mvWarbotsName[i] = warbotName;
                }
            }

            _SelectedWarbotSlot.Name.text = warbotName;
            _SelectedWarbotSlot.Warbot.Name = warbotName;
            OnWarbotSelected(_SelectedWarbotSlot);
        }

        /// <summary>
        /// A rename error E is shown through the key "HANGAR_RENAME_" + E.
        /// </summary>
        private void WarbotRenameError(string error)
        {
            MsgBox.ShowError(Localization.Localize("HANGAR_RENAME_" + error), MsgBoxButtons.OK, null);
        }

        /// <summary>
        /// Keeps the new robot's name for UpdateWarbotsComplete. During the tutorial matched by
        /// Tutorial_3, the name is also saved with the tutorial controller, which is where Start
        /// reads it back when the build is resumed. The list is then reloaded.
        /// </summary>
        private void WarbotCreated(string warbotName)
        {
            mSaveNameCreateWarbot = warbotName;
            if (Context.IsActiveTutorial &&
                (Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>()
                        .Tutorial_3)))
            {
                Context.ServiceGO.GetComponent<TutorialController>().SaveNameSecondWarbot(warbotName);
            }
            WarbotListController.UpdateWarbots(UpdateWarbotsComplete);
        }

        /// <summary>
        /// Finds the slot by the saved name once the list has reloaded, selects it and opens its
        /// constructor; ClickConstructor receives null because it ignores its argument. If no slot
        /// has that name, nothing happens.
        /// </summary>
        private void UpdateWarbotsComplete()
        {
            Debug.Log("NameWarbot := " + mSaveNameCreateWarbot);
            HangarSlot hangarSlot = WarbotListController.WarbotSlots.GetSlotByName(mSaveNameCreateWarbot);

            if (hangarSlot != null)
            {
                OnWarbotSelected(hangarSlot);

                ClickConstructor(null);

                if (Context.IsActiveTutorial)
                {
                    if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_CREATE_BOT)
                    {
                        Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS);
                    }
                }
            }
        }

        /// <summary>
        /// A create error E is shown through the key "HANGAR_CREATE_ERROR_" + E.
        /// </summary>
        private void CreateWarbotError(string errorType)
        {
            MsgBox.ShowError(Localization.Localize("HANGAR_CREATE_ERROR_" + errorType), MsgBoxButtons.OK, null);
        }

        //Покупка слота
        private GameObject _selectedBuySlot;

        /// <summary>
        /// Looks up the shop product "bot_expand" and puts its Price into the localized
        /// confirmation text. The purchase only starts once the player accepts the dialog.
        /// </summary>
        private void OnBuySlotClicked(GameObject go)
        {
            StoreProduct product = Context.ServiceGO.GetComponent<ShopStoreObject>().GetProducteById("bot_expand");
            _selectedBuySlot = go;

            MsgBoxValue msgBoxValue = new MsgBoxValue();
            msgBoxValue.Title = Localization.Localize("BUY_SLOT");
            msgBoxValue.Message = string.Format(Localization.Localize("CONFIRM_BUY_SLOT_FOR_CHIPS_FROMAT"), product.Price);
            msgBoxValue.Type = MsgBoxType.INFO;
            msgBoxValue.Buttons = MsgBoxButtons.ACCEPT_CANCEL;
            msgBoxValue.OnSubmit = OnConfirmBuySlot;
            msgBoxValue.MaskMode = MaskMode.INNER;
            MsgBox.Show(msgBoxValue);
        }

        /// <summary>
        /// A cancel does nothing; an accept buys the same product through the shop.
        /// </summary>
        private void OnConfirmBuySlot(bool isConfirm)
        {
            if (isConfirm)
            {
                Context.ServiceGO.GetComponent<ShopStoreObject>().BuyProducteById("bot_expand", BuyWarBotSlotDone, BuyWarBotSlotError);

            }
        }

        /// <summary>
        /// Every purchase error shows the chip resource message, whatever the error string says.
        /// </summary>
        private void BuyWarBotSlotError(string error)
        {
            GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.CHIP);
        }

        /// <summary>
        /// Adds one empty slot to the list and refreshes the player's stats after the purchase.
        /// </summary>
        private void BuyWarBotSlotDone()
        {

            WarbotListController.AddOneSlotWarbot();
            MainPlayerStatsController.UpdateStats();
        }

        public void Update()
        {
        }

        /// <summary>
        /// Double-click selects the robot and opens the constructor only when it is at full HP and
        /// no tutorial is active; a damaged robot stays on the info panel so it can be repaired
        /// first.
        /// </summary>
        private void OnDoubleClickWarbotSlot(HangarSlot hangarSlot)
        {
            _SelectedWarbotSlot = hangarSlot;
            OnWarbotSelected(hangarSlot);
            SoundButton.PlaySound("BUTTON_SOUND_ID_20");
            if (hangarSlot.WarbotInfo.CurrentHp == hangarSlot.WarbotInfo.Hp)
            {
                if (!Context.IsActiveTutorial)
                    ClickConstructor(null);
            }
        }

        //warbot Badge
        public void OnWarbotSelected(HangarSlot slot)
        {

            if (Context.IsActiveTutorial)
            {
                if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SELECT_WARBOT)
                {
                    Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_1_OPEN_CONSTRUCTOR;

                    if (slot != null && slot.WarbotInfo != null)
                    {
                        if (slot.WarbotInfo.CurrentHp != slot.WarbotInfo.Hp)
                        {
                            // When AddTutorial returns false, the new select step is applied with
                            // SetTutorialKey instead; a full-HP robot takes that path directly.
                            if (
                                !Context.ServiceGO.GetComponent<TutorialController>()
                                    .AddTutorial(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Repair))
                            {
                                Context.ServiceGO.GetComponent<TutorialController>()
                                    .SetTutorialKey(Context.CurrentTutorial);
                            }
                        }
                        else
                        {
                            Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(Context.CurrentTutorial);
                        }
                    }
                }
                else
                {
                    if (slot.WarbotInfo.CurrentHp != slot.WarbotInfo.Hp)
                    {
                        Context.ServiceGO.GetComponent<TutorialController>()
                            .AddTutorial(
                                Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Repair);
                    }
                }
            }

            SoundButton.PlaySound("BUTTON_SOUND_ID_1");

            _SelectedWarbotSlot = slot;
            WarbotInfoController.Show(true);
            WarbotInfoController.Init(slot.Warbot, slot.WarbotInfo);

            //Clear big robot
            for (int i = 0; i < Center3DBigWarbot.childCount; i++)
            {
                // Models left under Center3DBigWarbot from an earlier selection are passed to
                // NGUITools.Destroy before a new one is attached.
                NGUITools.Destroy(Center3DBigWarbot.GetChild(i).gameObject);
            }

            Warbot warbot = _SelectedWarbotSlot.Warbot;

            // Builds a new model for the selected robot through the factory each time; it can
            // return null, which is handled below.
            GameObject objectBigWarbot = GameObjectFactory.GetWarbot(warbot, false, false, true);

            // The shadow follows the chassis tier: tiers 1 and 2 share the default shadow, and
            // tiers 3, 4 and 5 each have their own. A missing chassis, an unknown module or any
            // other tier leaves every shadow hidden.
            hangarShadow.HideAllShadow();
            if (warbot.ChasisModuleInstance != null)
            {
                StaticPropertiesItem.ModuleStaticProperty chasis =
                    StaticPropertiesItem.GetModule(warbot.ChasisModuleInstance.ModuleId);
                if (chasis != null)
                {
                    if (chasis.Tier == TierEnum.Tier_1 || chasis.Tier == TierEnum.Tier_2)
                    {
                        hangarShadow.Show(HangarShadow.enumShadow.Default);
                    }
                    else if (chasis.Tier == TierEnum.Tier_3)
                    {
                        hangarShadow.Show(HangarShadow.enumShadow.T3);
                    }
                    else if (chasis.Tier == TierEnum.Tier_4)
                    {
                        hangarShadow.Show(HangarShadow.enumShadow.T4);
                    }
                    else if (chasis.Tier == TierEnum.Tier_5)
                    {
                        hangarShadow.Show(HangarShadow.enumShadow.T5);
                    }
                }
            }

            if (objectBigWarbot != null)
            {
                objectBigWarbot.transform.parent = Center3DBigWarbot;
                // Position is set in world space to the origin, while rotation and scale are
                // local, turned 180 degrees around Y to face the camera.
                objectBigWarbot.transform.position = Vector3.zero;
                objectBigWarbot.transform.localEulerAngles = new Vector3(0, 180, 0);
                objectBigWarbot.transform.localScale = Vector3.one;
            }

            // Damage look is the HP ratio: 300 of 1200 HP gives 0.25, and a full robot gives 1.
            if (objectBigWarbot != null && objectBigWarbot.GetComponentInChildren<ControllerDestroySystem>() != null)
                objectBigWarbot.GetComponentInChildren<ControllerDestroySystem>()
                    .SetDamage((float)slot.WarbotInfo.CurrentHp / slot.WarbotInfo.Hp);

            // Stored even when null, so BigWarbot always refers to the latest build attempt.
            BigWarbot = objectBigWarbot;
        }

        /// <summary>
        /// The info panel calls this to price a repair. The robot's name and slot are captured so
        /// the repair result goes to that robot. The cached cost is cleared so ClickRepair ignores
        /// clicks until the reply arrives, and the shown cost drops to 0 meanwhile.
        /// </summary>
        public void GetRepairButton(WarbotInfo warbotInfo)
        {
            if (IsRepairs)
            {
                return;
            }

            mSaveNameWarbots = warbotInfo.Name;
            SaveRepairSlot = _SelectedWarbotSlot;

            Debug.Log("SAVE REPAIR BOT := " + SaveRepairSlot);
            Debug.Log("SELECT REPAIR BOT := " + _SelectedWarbotSlot);

            mRepairCostDto = null;
            mSaveNameWarbots = warbotInfo.Name;
            _maintenance.GetRepairCost(RepairCost, RepairCostError, warbotInfo.Name);

            WarbotInfoController.SetRepairCost(0);
        }

        /// <summary>
        /// Only logs; mRepairCostDto stays null, so the Repair button does nothing for this robot.
        /// </summary>
        private void RepairCostError(string name, string error)
        {
            Debug.Log("Name : " + name);
            Debug.Log("Error : " + error);
        }

        /// <summary>
        /// Caches the full cost for the repair window and shows only the nano-unit cost on the info
        /// panel.
        /// </summary>
        private void RepairCost(string name, RepairCostDTO repairCostDto)
        {
            Debug.Log("Name : " + name);
            Debug.Log("Repaircost : onlyNano := " + repairCostDto.OnlyNanoBotUnitsCost + " nano : " + repairCostDto.NanoBotUnitsCost + " + gas : " + repairCostDto.GasCost + " + ore : " + repairCostDto.OreCost + " nano + premium : " + repairCostDto.GoldCost);
            mRepairCostDto = repairCostDto;
            WarbotInfoController.SetRepairCost(repairCostDto.OnlyNanoBotUnitsCost);
        }

        /// <summary>
        /// Repairs with nano units (mode 1) when the account holds enough. Otherwise the repair
        /// window opens with the full cost so another payment can be picked. For example, a cost of
        /// 50 against a balance of 30 opens the window, and a balance of 50 repairs directly.
        /// </summary>
        private void ClickRepair(GameObject go)
        {
            if (mRepairCostDto == null)
            {
                return;
            }

            if (mRepairCostDto.OnlyNanoBotUnitsCost > PlayerContext.Account.NanoBotUnitsCount)
            {
                if (mRepairCostDto != null) RepairWindowController.Init(mRepairCostDto);
                return;
            }

            _maintenance.RepairBot(OnRepairBot, RepairBotError, mSaveNameWarbots, 1);
        }

        /// <summary>
        /// Shows the chip resource message for any repair error and clears the repair flag.
        /// </summary>
        private void RepairBotError(string nameWarbot, string error)
        {
            Debug.Log("WarBot : " + nameWarbot + " Error : " + error);
            GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.CHIP);
            IsRepairs = false;
        }

        /// <summary>
        /// The captured slot is set to full HP however the names compare. The large model and the
        /// info panel are reset only when the repaired name matches the captured slot. Stats are
        /// refreshed, and the first repair tutorial step moves to the second.
        /// </summary>
        private void OnRepairBot(string nameWarbot)
        {
            Debug.Log(SaveRepairSlot);

            if (SaveRepairSlot.WarbotInfo.Name == nameWarbot)
            {
                if (BigWarbot.GetComponentInChildren<ControllerDestroySystem>() != null)
                    BigWarbot.GetComponentInChildren<ControllerDestroySystem>().SetDamage(1);
            }

            IsRepairs = false;
            SaveRepairSlot.SetDamage(1);
            SaveRepairSlot.WarbotInfo.CurrentHp = SaveRepairSlot.WarbotInfo.Hp;
            SaveRepairSlot.UpdateInfo(SaveRepairSlot.WarbotInfo);

            MainPlayerStatsController.UpdateStats();

            if (SaveRepairSlot.WarbotInfo.Name == nameWarbot)
            {
                WarbotInfoController.Init(SaveRepairSlot.Warbot, SaveRepairSlot.WarbotInfo);
            }

            SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_39", 0);

            if (Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_REPAIR_1)
            {
                Context.CurrentTutorial = TutorialController.eTutorial.TUTORIAL_REPAIR_2;
                StartCoroutine(Wait(0));
            }
        }

        /// <summary>
        /// Gold payment chosen in the repair window is sent as repair mode 2.
        /// </summary>
        private void OnActionGold()
        {
            _maintenance.RepairBot(OnRepairBot, RepairBotError, mSaveNameWarbots, 2);
        }

        /// <summary>
        /// Gas and ore payment chosen in the repair window is sent as mode 1, the same mode as a
        /// direct nano repair.
        /// </summary>
        private void OnActionGasOre()
        {
            _maintenance.RepairBot(OnRepairBot, RepairBotError, mSaveNameWarbots, 1);
        }

        /// <summary>
        /// In the second tutorial the constructor stays closed in every step after
        /// HANGAR_1_COMPLETE_WARBOT, which relies on the enum's order. A robot already under
        /// construction with a known garage reuses that garage without a server call; any other
        /// robot asks the server to start maintenance.
        /// </summary>
        private void ClickConstructor(GameObject go)
        {
            if (
                Context.IsActiveTutorial &&
                Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2) &&
                (Context.CurrentTutorial > TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT))
            {
                return;
            }

            Warbot warbot = _SelectedWarbotSlot.Warbot;
            WarbotInfo warbotInfo = _SelectedWarbotSlot.WarbotInfo;

            if (warbotInfo.Status != null && warbotInfo.Status == WarbotStatus.UNDER_CONSTRUCTION
                && warbotInfo.GarageIndex != null)
            {
                OnStartMaintenanceDone((int)warbotInfo.GarageIndex);
                return;
            }
            string nameWarbot = warbot.Name;
            _maintenance.StartMaintenance(nameWarbot, OnStartMaintenanceDone, OnStartMaintenanceError);
        }

        /// <summary>
        /// Stores the garage used by later install and finish calls and starts closing the list;
        /// its close completion then opens the constructor in OnCompleteWork. The slot is marked
        /// under construction locally, and camera orbiting is locked.
        /// </summary>
        private void OnStartMaintenanceDone(int garageIndex)
        {
            Debug.Log("Click contructor garage Index := " + garageIndex);

            GarageIndex = garageIndex;

            WarbotListController.GetComponent<MoveWindow>().SetMovie(MoveWindow.EnumMoveWindow.Close);
            HangarWindowConstructorController.Init(_SelectedWarbotSlot.Warbot, _SelectedWarbotSlot.WarbotInfo);
            _SelectedWarbotSlot.Init(_SelectedWarbotSlot.Warbot);
            _SelectedWarbotSlot.WarbotInfo.Status = WarbotStatus.UNDER_CONSTRUCTION;
            _SelectedWarbotSlot.UpdateInfo(_SelectedWarbotSlot.WarbotInfo);
            HangarMouseOrbit.IsBloked = true;
        }

        /// <summary>
        /// The no-free-garage error gets its own message; any other error string is used directly
        /// as a localization key.
        /// </summary>
        private void OnStartMaintenanceError(string errorType)
        {
            if (errorType.Equals("no_empty_garages"))
            {
                MsgBox.ShowInfo(Localization.Localize("preparation_mission_message_not_found_garage"), MsgBoxButtons.OK, null);
            }
            else
            {
                MsgBox.ShowInfo(Localization.Localize(errorType), MsgBoxButtons.OK, null);
            }
        }

        /// <summary>
        /// In the second tutorial, Complete only works in the HANGAR_1_COMPLETE_WARBOT step. The
        /// finish request uses GarageIndex as set when maintenance started.
        /// </summary>
        private void ClickCompleteButton(GameObject go)
        {
            if (Context.IsActiveTutorial &&
                Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)
                && (Context.CurrentTutorial != TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT))
            {
                return;
            }
            _maintenance.FinishMaintenance(GarageIndex, OnFinishMaintenanceDone, OnFinishMaintenanceError);
        }

        /// <summary>
        /// An error E is shown through the key "constructor_error_" + E, with a click sound when a
        /// sound manager exists.
        /// </summary>
        private void OnFinishMaintenanceError(string errorType)
        {
            string key = "constructor_error_" + errorType;
            MsgBox.ShowInfo(Localization.Localize(key), MsgBoxButtons.OK, null);
            if (SoundsManager.Instance != null)
                SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_1", 0);
        }

        /// <summary>
        /// Writes the finished robot into the selected slot, marks it READY and closes the
        /// constructor, which brings the list back through OnCompleteWork. Camera orbiting is
        /// unlocked again.
        /// </summary>
        private void OnFinishMaintenanceDone(Warbot warbot, WarbotInfo warbotInfo)
        {
            Debug.Log("SHIELD := " + warbotInfo.Shield + " CURRENT_SHIELD := " + warbotInfo.CurrentShield);
            _SelectedWarbotSlot.Init(warbot);
            _SelectedWarbotSlot.UpdateInfo(warbotInfo);
            _SelectedWarbotSlot.WarbotInfo.Status = WarbotStatus.READY;
            HangarWindowConstructorController.GetComponent<MoveWindow>().SetMovie(MoveWindow.EnumMoveWindow.Close);
            if (SoundsManager.Instance != null)
                SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_26", 0);
            HangarMouseOrbit.IsBloked = false;
        }

        /// <summary>
        /// Waits the given seconds, then asks the tutorial controller to re-initialise the current
        /// key; every call here passes 0.
        /// </summary>
        public System.Collections.IEnumerator Wait(float time)
        {
            yield return new WaitForSeconds(time);
            Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
        }

        /// <summary>
        /// Makes the current tutorial step's control flash and stops the flash from the step
        /// before. For example, OPEN_WEAPON_TAB stops the Constructor button and flashes the weapon
        /// tab. The repair checks at the end form a separate if chain, so they run even after a
        /// hangar step has matched.
        /// </summary>
        private void OnActionInitTutorialKey()
        {
            if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_OPEN_CONSTRUCTOR)
            {
                WarbotInfoController.ConstructorButton.GetComponent<FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_OPEN_WEAPON_TAB)
            {
                WarbotInfoController.ConstructorButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.WEAPON].GetComponent
                    <FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SELECT_WEAPON_SLOT)
            {
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.WEAPON].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
                // Weapon slot index 5 is the slot the first tutorial points at; the step after it
                // turns the same flash off.
                WarbotWeaponController.mvModuleInfo[5].GetComponent
                    <FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_INSTAL_WEAPON)
            {
                WarbotWeaponController.mvModuleInfo[5].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_COMPLETE_WARBOT)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SHOW_NIRA_DIALOG_1)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_2)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            //2 tutorial
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS)
            {
                // Detail tab entries are found by target, so the chassis, body and the other three
                // parts flash one group at a time.
                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.Chasis].GetComponent<FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_BODY)
            {
                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.Body].GetComponent<FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK)
            {
                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.Chasis].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK)
            {
                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.Body].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_ALL_DETAIL)
            {
                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.LeftHand].GetComponent<FlashButtonControll>().SetTutorialActive();

                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.RightHand].GetComponent<FlashButtonControll>().SetTutorialActive();

                HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>()
                    .mvModuleInfo[TargetModule.Scanner].GetComponent<FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_CLICK_WEAPON_TAB)
            {
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.WEAPON].GetComponent
                    <FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON)
            {
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.WEAPON].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();

                // A weapon slot flashes only if the matching arm part is fitted: slot 5 for the
                // right hand and slot 2 for the left.
                if (HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>().mvModuleInfo[TargetModule.RightHand]._module != null
                    && HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>().mvModuleInfo[TargetModule.RightHand]._module.Instance != null)
                {
                    WarbotWeaponController.mvModuleInfo[5].GetComponent
                        <FlashButtonControll>().SetTutorialActive();
                }

                if (HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>().mvModuleInfo[TargetModule.LeftHand]._module != null
                    && HangarWindowConstructorController.DetailTab.GetComponent<WarbotDetailController>().mvModuleInfo[TargetModule.LeftHand]._module.Instance != null)
                {
                    WarbotWeaponController.mvModuleInfo[2].GetComponent
                        <FlashButtonControll>().SetTutorialActive();
                }
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK)
            {
                // Both weapon slot flashes are turned off together, whichever were lit.
                WarbotWeaponController.mvModuleInfo[5].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
                WarbotWeaponController.mvModuleInfo[2].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_3)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_TAB)
            {
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.ITTERNAL_MODULE].GetComponent
                    <FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_SLOT)
            {
                HangarWindowConstructorController.TabButtons[(int)HangarTabConstructorController.enumTab.ITTERNAL_MODULE].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
                // Module slot 0 is the slot highlighted in the fourth tutorial; the warehouse step
                // turns it off.
                WarbotModuleController.mvModuleInfo[0].GetComponent
                    <FlashButtonControll>().SetTutorialActive();
            }

            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_WAREHOUSE)
            {
                WarbotModuleController.mvModuleInfo[0].GetComponent
                    <FlashButtonControll>().DisableTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_COMPLETE_CONSTRUCTOR)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_MESSAGE_NIRA)
            {
                WarbotInfoController.CompleteButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
            //---repair
            if (Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_REPAIR_1)
            {
                WarbotInfoController.RepairButton.GetComponent<FlashButtonControll>().SetTutorialActive();
            }
            else if (Context.CurrentTutorial == TutorialController.eTutorial.TUTORIAL_REPAIR_2)
            {
                WarbotInfoController.RepairButton.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
        }
    }
}
