/*
 * Drives the robot maintenance screen. Start takes the maintenance and hangar services from the
 * logged-in game connection and reads the garage index and robot name left in TempStorage. Install
 * and uninstall requests go to the maintenance service with UpdateWarbot as the success callback,
 * which re-fetches the robot and its stats from the hangar service. The refreshed robot decides
 * the current construction step, which is pushed to the management panel together with the robot.
 * Finishing maintenance asks for confirmation, calls the service and loads the Hangar scene on
 * success.
 */
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Services;
using UnityEngine;

public class ConstructorController : MonoBehaviour {

    /// <summary>
    /// Set in Start to the most recently started instance, so other scripts can reach the
    /// controller through it.
    /// </summary>
    public static ConstructorController Instance;

    private MaintenanceService _maintenance;
    private HangarService _hangar;

    public Transform Model;

    private int _currentGarageIndex;

    private string _warbotName;

    public ConstructorSpecsController Specs;

    public ManagementPanelController ManPanel;

    public RenameConfirmationController RenamePanel;

    private Steps _step;

    private Transform _model;

    public Warbot Warbot;

    private bool _gunEditMode = false;

    public Action<TargetModule> OnSelectModule;

    public GameObject RenameButton;

    public GameObject FinishButton;

    private bool _rotationEnable = true;

    private void Start()
    {
        Instance = this;
        Connection c = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);

        // Without a logged-in connection the screen is left without services and without button
        // handlers.
        if (!c.IsLogined)
        {
            return;
        }

        this._maintenance = c.MaintenanceService;
        this._hangar = c.HangarService;

        // A missing or non-int garage index, or a missing stored robot, throws here and sends the
        // player back to the Hangar scene.
        try
        {
            this._currentGarageIndex = (int)TempStorage.Get("garageIndex");
            this._warbotName = TempStorage.Get_Warbot().Name;
        }
        catch(Exception)
        {
            Application.LoadLevel("Hangar");
            return;
        }

        UIEventListener.Get(FinishButton).onClick = (go)=> FinishMaintenance();

        UIEventListener.Get(RenameButton).onClick = (go) => RenameWarbot();


        ManPanel.Init(this);
        ManPanel.FinishButton = FinishButton;

    }


    public void UninstallModule(TargetModule target)
    {
        this._maintenance.UninstallModule(target, this._currentGarageIndex, this.UpdateWarbot, null);
    }

    public void UninstallSelectedModule()
    {
        UninstallModule(_selectedTarget);
    }

    public void UninstallGunModule(string fixPoint)
    {
        this._maintenance.UninstallGun(this._currentGarageIndex, fixPoint, this.UpdateWarbot, null);
    }

    public void InstallModule(WarehouseItem item, TargetModule target)
    {
        Log.Debug("installing module '{0}', target = '{1}'", item.Id, _step);
        this._maintenance.InstallModule(target, this._currentGarageIndex, item.Id, this.UpdateWarbot, null);
    }

    public void InstallGunModule(WarehouseItem item, string pos)
    {
        this._maintenance.InstallGun(this._currentGarageIndex, item.Id, pos, this.UpdateWarbot, this.OnInstallGunError);
    }

    private void OnInstallGunError(string error)
    {
        HelpBox.Show(Localization.Localize("CANT_INSTALL_WEAPON_IN_SELECTED_POS"), MsgBoxButtons.OK_CANCEL, submit => { /*noop*/}, HelpBox.EnumWindowSizeHelpBox.BIG);
    }

    /// <summary>
    /// Success callback for maintenance operations: the result passed in is not used; fresh data is
    /// requested by name, the robot going to the one-argument overload and the stats to
    /// UpdateWarbotSpecs.
    /// </summary>
    private void UpdateWarbot(Warbot warbot, WarbotInfo warbotInfo)
    {
        Log.Debug("update warbot");

        Log.Debug("warbot '{0}' in garage '{1}'", this._warbotName, this._currentGarageIndex);
        this.ManPanel.GarageIndex = this._currentGarageIndex;

        this._hangar.GetWarbot(this._warbotName, this.UpdateWarbot);
        this._hangar.GetWarbotInfo(this._warbotName, this.UpdateWarbotSpecs);

    }

    /// <summary>
    /// Picks the step from the installed modules: no chassis gives None, a chassis without body
    /// gives Chasis, and any robot with a body gives Body. Gun edit mode overrides all of these
    /// with Guns.
    /// </summary>
    private void UpdateWarbot(Warbot warbot)
    {
        this.Warbot = warbot;
        this._step = Steps.Chasis;

        if (warbot.ChasisModuleInstance == null)
        {
            this._step = Steps.None;
        }
        else if (warbot.BodyModuleInstance == null)
        {
            this._step = Steps.Chasis;
        }
        else if (warbot.LeftHandModuleInstance == null || warbot.RightHandModuleInstance == null)
        {
            this._step = Steps.Body;
        }
        else
        {
            this._step = Steps.Body;
        }

        if (this._gunEditMode)
        {
            this._step = Steps.Guns;
        }
        this.ManPanel.Step = this._step;
        this.ManPanel.Warbot = this.Warbot;
        this.ShowWarbotModel();
    }

    private void ShowWarbotModel()
    {
        try
        {
            // Only the first child of Model is destroyed, so one previous model is removed per
            // call.
            if (this.Model.childCount > 0)
            {
                Destroy(this.Model.GetChild(0).gameObject);
            }

            Action<TargetModule> selectionCalback = null;

            if (this._step != Steps.Guns)
            {
                selectionCalback = this.OnInstalledModuleSelect;
            }
            // The size is 70% of the UI root's manual height, e.g. 720 gives 504.
            float modelSize = NGUITools.GetRoot(Model.gameObject).GetComponent<UIRoot>().manualHeight*0.7f;
            Log.Debug("Model size = {0}",modelSize);

            Log.Debug("Model size = {0}", modelSize);
            
        } 
        catch (Exception e)
        {
            throw e;
        }
    }

    public void GotoGunsPanel()
    {
        // Gun editing opens once at least one hand module is installed; otherwise the call does
        // nothing.
        if (this.Warbot.LeftHandModuleInstance != null || this.Warbot.RightHandModuleInstance != null)
        {
            this._gunEditMode = true;

            this._step = Steps.Guns;
            this.ManPanel.Step = this._step;
            this.ShowWarbotModel();

        }


    }

    public void EnableModuleSelection(Steps step)
    {

        // Switching to any step other than Guns clears gun edit mode, so later UpdateWarbot
        // refreshes stop forcing the Guns step.
        if (step != Steps.Guns)
        {
            this._gunEditMode = false;
        }
        this._step = step;
        this.ShowWarbotModel();


    }


    public void Update()
    {
        // Turns the model around its vertical axis by the first touch's horizontal drag: a
        // 10-pixel drag to the right lowers the Y angle by 10 degrees.
        if (Input.touchCount >0 && this._model!=null)
        {
            Touch touch = Input.touches[0];
            switch (touch.phase)
            {
				case TouchPhase.Moved :
                    this._model.eulerAngles = new Vector3(0, (this._model.eulerAngles.y - touch.deltaPosition.x),0);
                    break;
            }
        }
    }


    private bool down;
    private Vector3 _mousePos;
    private Transform cameraTm = null;

    private TargetModule _selectedTarget;

    /// <summary>
    /// Keeps the target so UninstallSelectedModule can act on it later, then passes it on to
    /// subscribers.
    /// </summary>
    public void OnInstalledModuleSelect(TargetModule target)
    {
        this._selectedTarget = target;
        Debug.Log("SELECTED!!! " + this._selectedTarget);

        if(OnSelectModule!=null) OnSelectModule(target);
    }


    public void OnArrowSelect(TargetModule target)
    {
        this.ManPanel.SelectModule(target); 
    }


    private void UpdateWarbotSpecs(WarbotInfo info)
    {
        this.Specs.Init(info);
    }


    private void RenameWarbot()
    {
        this.RenamePanel.Show(this._warbotName, this.RenameWarbot);
    }


    private void RenameWarbot(string newName)
    {
        Debug.Log("newName Bot := " + newName);
        
        // Submitting the unchanged name returns early.
        if (newName.Equals(this._warbotName))
        {
            //nothing to change
            return;
        }

        Debug.Log("newName Bot := " + newName);

    }

    private void FinishMaintenance()
    {
        HelpBox.Show(Localization.Localize("FINISH_MAINTENANCE"), MsgBoxButtons.OK_CANCEL, this.FinishMaintenanceConfirm, HelpBox.EnumWindowSizeHelpBox.SMALL);
    }

    private void FinishMaintenanceConfirm(bool confirm)
    {
        // Cancelling the dialog does nothing; only a confirmation sends the finish request.
        if (confirm)
        {
            this._maintenance.FinishMaintenance(this._currentGarageIndex, this.FinishMaintenanceDone,FinishMaintenanceError);
        }
    }

    /// <summary>
    /// Success leaves the constructor for the Hangar scene; on error the player stays here and only
    /// a log entry is written.
    /// </summary>
    private void FinishMaintenanceDone(Warbot warbot, WarbotInfo warbotInfo)
    {
        Log.Info("MaintenanceService finished in garage {0}", this._currentGarageIndex);
        Application.LoadLevel("Hangar");
    }

    private void FinishMaintenanceError(string error)
    {
        Log.Error("can't finish maintenance. error = {0}", error);
    }

}
