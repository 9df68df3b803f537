using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;

/// <summary>
/// Drives the steps of the Constructor screen. The step panel offers the parts the robot can take
/// now: a chassis first, then a body, then hands and a scanner, and guns once a hand is fitted.
/// A part button opens the warehouse panel for that part and the choice is installed through the
/// ConstructorController, whose refresh sets Step and Warbot again.
/// </summary>
public class ManagementPanelController : MonoBehaviour
{
    // Both are set at run time by the ConstructorController.
    [System.NonSerialized]
    public ConstructorController _constructor;
    public WarehouseModuleController WarehouseModule;

    public GameObject StepPanel;
    public GameObject ChasisButton;
    public GameObject BodyButton;
    public GameObject LeftHandButton;
    public GameObject RightHandButton;
    public GameObject ScannerButton;
    public GameObject GunsButton;
    public GameObject UninstallButton;
    public GameObject BackFromGunsButton;

    [System.NonSerialized]
    public GameObject FinishButton;
    public int GarageIndex;

    private Steps mStep;
    private Warbot mWarbot;

    public Steps Step
    {
        get { return mStep; }
        set
        {
            mStep = value;
            ShowStepPanel();
        }
    }

    public Warbot Warbot
    {
        get { return mWarbot; }
        set
        {
            mWarbot = value;
            ShowStepPanel();
        }
    }

    /// <summary>
    /// The constructor reloads the robot only after a change, so the panel starts it from the
    /// garage and robot that the hangar left in TempStorage.
    /// </summary>
    public void Init(ConstructorController constructor)
    {
        _constructor = constructor;
        UIEventListener.Get(ChasisButton).onClick = go => SelectModule(TargetModule.Chasis);
        UIEventListener.Get(BodyButton).onClick = go => SelectModule(TargetModule.Body);
        UIEventListener.Get(LeftHandButton).onClick = go => SelectModule(TargetModule.LeftHand);
        UIEventListener.Get(RightHandButton).onClick = go => SelectModule(TargetModule.RightHand);
        UIEventListener.Get(ScannerButton).onClick = go => SelectModule(TargetModule.Scanner);
        UIEventListener.Get(GunsButton).onClick = go => _constructor.GotoGunsPanel();
        UIEventListener.Get(UninstallButton).onClick = go => UninstallLast();
        UIEventListener.Get(BackFromGunsButton).onClick = go =>
        {
            _constructor.EnableModuleSelection(StepOf(mWarbot));
            Step = StepOf(mWarbot);
        };

        object garageIndex = TempStorage.Get("garageIndex");
        Warbot warbot = TempStorage.Get_Warbot();
        if (garageIndex == null || warbot == null)
        {
            return;
        }
        GarageIndex = (int)garageIndex;
        HangarService hangar = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).HangarService;
        hangar.GetWarbot(warbot.Name, OnWarbotReceived);
        hangar.GetWarbotInfo(warbot.Name, info => _constructor.Specs.Init(info));
    }

    private void OnWarbotReceived(Warbot warbot)
    {
        _constructor.Warbot = warbot;
        mWarbot = warbot;
        Step = StepOf(warbot);
    }

    // The same rule as ConstructorController: no chassis gives None, no body Chasis, else Body.
    private static Steps StepOf(Warbot warbot)
    {
        if (warbot == null || warbot.ChasisModuleInstance == null)
        {
            return Steps.None;
        }
        return warbot.BodyModuleInstance == null ? Steps.Chasis : Steps.Body;
    }

    public void ShowStepPanel()
    {
        bool guns = mStep == Steps.Guns;
        bool hands = mWarbot != null && (mWarbot.LeftHandModuleInstance != null || mWarbot.RightHandModuleInstance != null);
        NGUITools.SetActive(StepPanel, true);
        NGUITools.SetActive(ChasisButton, !guns);
        NGUITools.SetActive(BodyButton, !guns && mStep >= Steps.Chasis);
        NGUITools.SetActive(LeftHandButton, !guns && mStep >= Steps.Body);
        NGUITools.SetActive(RightHandButton, !guns && mStep >= Steps.Body);
        NGUITools.SetActive(ScannerButton, !guns && mStep >= Steps.Body);
        NGUITools.SetActive(GunsButton, !guns && hands);
        NGUITools.SetActive(BackFromGunsButton, guns);
        NGUITools.SetActive(UninstallButton, guns ? LastGunPoint() != null : mStep != Steps.None);
        if (FinishButton != null)
        {
            NGUITools.SetActive(FinishButton, true);
        }
    }

    /// <summary>
    /// Opens the warehouse panel for the part; the step panel comes back when a part is chosen or
    /// the warehouse is closed.
    /// </summary>
    public void SelectModule(TargetModule target)
    {
        NGUITools.SetActive(StepPanel, false);
        if (FinishButton != null)
        {
            NGUITools.SetActive(FinishButton, false);
        }
        WarehouseModule.ManagementPanelController = this;
        WarehouseModule.OnModuleSelected = item => OnModuleChosen(target, item);
        WarehouseModule.Show(target, GarageIndex);
    }

    private void OnModuleChosen(TargetModule target, WarehouseItem item)
    {
        if (item != null)
        {
            if (target == TargetModule.Guns)
            {
                string point = FreeGunPoint();
                if (point != null)
                {
                    _constructor.InstallGunModule(item, point);
                }
            }
            else
            {
                _constructor.InstallModule(item, target);
            }
        }
        ShowStepPanel();
    }

    // Takes off the part fitted last: on the guns step a gun, else scanner, hands, body, chassis.
    private void UninstallLast()
    {
        if (mWarbot == null)
        {
            return;
        }
        if (mStep == Steps.Guns)
        {
            string point = LastGunPoint();
            if (point != null)
            {
                _constructor.UninstallGunModule(point);
            }
        }
        else if (mWarbot.ScannerModuleInstance != null)
        {
            _constructor.UninstallModule(TargetModule.Scanner);
        }
        else if (mWarbot.RightHandModuleInstance != null)
        {
            _constructor.UninstallModule(TargetModule.RightHand);
        }
        else if (mWarbot.LeftHandModuleInstance != null)
        {
            _constructor.UninstallModule(TargetModule.LeftHand);
        }
        else if (mWarbot.BodyModuleInstance != null)
        {
            _constructor.UninstallModule(TargetModule.Body);
        }
        else if (mWarbot.ChasisModuleInstance != null)
        {
            _constructor.UninstallModule(TargetModule.Chasis);
        }
    }

    // The fix points the hands offer, e.g. "HFD" + "OKM"; a gun point is one letter of Warbot.GunX.
    private string GunPoints()
    {
        if (mWarbot == null)
        {
            return string.Empty;
        }
        string right = mWarbot.RightHandModuleInstance != null ? mWarbot.RightHandModuleInstance.RightFixPositions : null;
        string left = mWarbot.LeftHandModuleInstance != null ? mWarbot.LeftHandModuleInstance.LeftFixPositions : null;
        return ((right ?? string.Empty) + (left ?? string.Empty)).ToUpper();
    }

    private GunModuleInstance GunAt(char point)
    {
        System.Reflection.FieldInfo field = typeof(Warbot).GetField("Gun" + point);
        return field != null ? (GunModuleInstance)field.GetValue(mWarbot) : null;
    }

    private string FreeGunPoint()
    {
        foreach (char point in GunPoints())
        {
            if (GunAt(point) == null)
            {
                return point.ToString();
            }
        }
        return null;
    }

    private string LastGunPoint()
    {
        string points = GunPoints();
        for (int i = points.Length - 1; i >= 0; i--)
        {
            if (GunAt(points[i]) != null)
            {
                return points[i].ToString();
            }
        }
        return null;
    }
}
