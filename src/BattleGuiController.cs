/*
 * Drives the in-battle HUD: the minimap, the mission timer, priority and impact button rows, the
 * ping indicator, the exit menu, the formation editor and leaving the mission. Start publishes the
 * static Instance, wires the button handlers, clips the minimap panel and registers with the
 * shared MainPanelObject and PingToServer; OnDestroy unregisters both. Other code pushes state in
 * through the public Add/Del/Set/Init methods. FixedUpdate projects the game camera and the
 * selected warbot onto the minimap. Update releases the camera lock a few frames after the
 * formation editor closes.
 */
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots;


public class BattleGuiController : MonoBehaviour {

	public GameObject BattleGuiUIComponent;
	public GameObject GuiCompenent;
    public static BattleGuiController Instance;
	public GameObject Other;



    public GameObject PriorityPrefab;
    public GameObject BasePriority;

    /// <summary>
    /// Priority buttons in display order; a button's index sets its x offset in the row.
    /// </summary>
    private List<GameObject> mvListPriority = new List<GameObject>();
    int MAX_PRIORITY = 6;
    int MAX_OFFSET_PRIORITY = 120;
    GameObject SelectPriority;

    public GameObject ImpactsPrefab;
    public GameObject MainImpactsBase;
    public GameObject BaseImpacts;
    /// <summary>
    /// Impact buttons in display order; a button's index sets its y offset in the column.
    /// </summary>
    private List<GameObject> mvListImpacts = new List<GameObject>();
    int MAX_IMPACTS = 5;
    int MAX_OFFSET_IMPACTS = 150;
    GameObject SelectImpact;
    
    /// time to mission
    int FullMissionTime;
    int CurrentTime;
    public UILabel LabelTime;

    /// skill
    #region SkillsVariables
    public GameObject ButtonSetting;
    public GameObject TerminalButton;
    public GameObject TeleportButton;
    public GameObject FormationButton;
    public ControllerExitMenu ControllerExitMenu;
    public ControllerFormation ControllerFormation;

    #endregion

    public GameObject MiniMap;
    public GameObject PositionMiniMap;
    public GameObject SizeMiniMap;
    public Camera GameCamera;

    public GameObject MiniMapCameraViewRange;

    public GameObject MiniMapMarkerPoint;
    public WarbotgroupControl WarbotgroupControl;

    public bool IsHideUI;
    public bool IsLockCamera;

    public bool IsUnlockCamera;
    public int TimeUnlockCamera;

    // ping
    public UISprite BackgroundPingImage;
    public PingToServer PingToServer;

    public bool IsActiveChat;

	// Use this for initialization
	void Start () 
	{

	    // Other scripts reach the HUD through this static, so only the most recently started
	    // controller is visible through it.
	    Instance = this;

		// init handlers
		UIEventListener.Get(ButtonSetting).onClick = OnClickButtonSetting;
		UIEventListener.Get(TerminalButton).onClick = OnClickButtonTerminal;
		UIEventListener.Get(TeleportButton).onClick = OnClickButtonTeleport;
		UIEventListener.Get(FormationButton).onClick = OnClickButtonFormation;

		Init();

		if (ControllerFormation != null)
		{
			ControllerFormation. OnExit = OnExitControllerFormation;
		}

		if (Context.ServiceGO != null)
		{
		    PingToServer = Context.ServiceGO.GetComponent<PingToServer>();
            // The ping colour callback is cleared again in OnDestroy, so the service does not keep
            // calling into a destroyed HUD.
            PingToServer.onPingChange = OnPingChange;
		    if (Context.ServiceGO.GetComponent<MainPanelObject>() != null)
		    {
                Context.ServiceGO.GetComponent<MainPanelObject>().BattleGuiController = this;
		    }
		}

	}

    void OnPingChange(Color color)
    {
        BackgroundPingImage.color = color;
    }

    void OnDestroy()
    {
        if (PingToServer != null)
        {
            PingToServer.onPingChange = null;
        }
        if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<MainPanelObject>() != null)
        {
            Context.ServiceGO.GetComponent<MainPanelObject>().BattleGuiController = null;
        }
    }

	/// <summary>
	/// Leaves the camera locked but starts the unlock countdown that Update runs. The lock ends a
	/// few frames later rather than at once.
	/// </summary>
	void OnExitControllerFormation()
	{
		IsLockCamera = true;
		IsUnlockCamera = true;
		TimeUnlockCamera = 0;
		WarbotgroupControl.ShowNumberWarbots(false);
	}

	/// <summary>
	/// Opens the formation editor with the current warbot names, closes the exit menu and locks the
	/// camera with no countdown, so the camera stays locked until OnExitControllerFormation runs.
	/// </summary>
	void OnClickButtonFormation(GameObject go)
	{
		List<string> pair = WarbotgroupControl.GetNameAllWarbot();

		ControllerFormation.Init(pair);

		ControllerFormation.gameObject.SetActive(true);
		WarbotgroupControl.ShowNumberWarbots(true);
		ControllerExitMenu.SetState(ControllerExitMenu.enumExitMenu.IS_CLOSE);
		IsLockCamera = true;
		IsUnlockCamera = false;
	}

    public void SetActiveGui(bool active)
    {
        BattleGuiUIComponent.SetActive(active);
        GuiCompenent.SetActive(active);
        IsHideUI = !active;
    }

    /// <summary>
    /// Clips the minimap panel to the minimap area using the size object's scale as the clip size.
    /// The y centre is raised by half the height; for example, position (100, -200) with scale
    /// (300, 300) gives the clip (100, -50, 300, 300).
    /// </summary>
    void Init()
	{
		Vector3 pos = PositionMiniMap.transform.localPosition;
		Vector3 size = SizeMiniMap.transform.localScale;

		float x = pos.x;
		float y = pos.y + size.y/2;
		float width = size.x;
		float height = size.y;
		
		UIPanel p = MiniMap.GetComponent<UIPanel>();
		p.clipping = UIDrawCall.Clipping.AlphaClip;
		p.clipRange = new Vector4(x, y, width, height);

		if (PlayerContext.IsProductionServer)
		{
			NGUITools.SetActive(Other,false);
		}

	}

	void OnClickButtonTeleport(GameObject go)
	{
		Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		connection.MissionService.Evacuation(OnStartEvacuation);

	}
	void OnStartEvacuation(int t)
	{
		GameMessageForTeleportation.ShowWindow(t);
		ControllerExitMenu.SetState(ControllerExitMenu.enumExitMenu.IS_CLOSE);
	}
	/// <summary>
	/// Leaves the mission: the mission id is read before ClearMissionId, so DontWantToSeeMission
	/// still gets the real id. The scene load happens later, in CancelMissionComplete, once
	/// DisconnectionMission reports back.
	/// </summary>
	void OnClickButtonTerminal(GameObject go)
	{
		Net.Galreto.Warbots.Logger.Log.Debug("EXIT MissionDisconnectAction...");
		Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		long missionId = connection.MissionService.GetMissionId();

		Connection conncetion1 = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);

		// An exception is thrown here when the game connection is not logged in, before the server
		// call and before any local state is cleared.
		if (!conncetion1.IsLogined) throw new SystemException("conn isn't loggined");

		conncetion1.MissionService.DontWantToSeeMission(missionId);

	    LoadingScreenController.Instance.Hide();

		connection.MissionService.ClearMissionId();

		DisconnectionMission.CancelMission(CancelMissionComplete);
	}

	/// <summary>
	/// Loads the terminal scene. During an active tutorial it loads whatever level the
	/// TutorialController names instead.
	/// </summary>
	public void CancelMissionComplete()
	{
		string l = "Terminal";

		if (Context.IsActiveTutorial)
		{
			l = Context.ServiceGO.GetComponent<TutorialController>().GetLevelName();
		}

		Application.LoadLevel(l);
	}

	void OnClickButtonSetting(GameObject go)
	{
		ShowSettings();
	}

	/// <summary>
	/// Hides the game dialog while settings are open; HideSettings shows it again. The statistic is
	/// logged only when the panel is not already shown, so a click that closes it is not counted.
	/// </summary>
	public void ShowSettings()
	{
		if (Context.ServiceGO.GetComponent<MainPanelObject>().GameDialogController != null)
		{
			Context.ServiceGO.GetComponent<MainPanelObject>().GameDialogController.gameObject.SetActive(false);
			
		}
		
		if(true != SettingsPanelController.IsShown)
			Statistic.LogEvent ("ShowSettings");

		SettingsPanelController.Toggle();	
    }

    public void SetActiveImpacts(bool visible)
    {
        MainImpactsBase.SetActive(visible);

    }

	public void HideSettings()
	{
		if (Context.ServiceGO.GetComponent<MainPanelObject>().GameDialogController != null)
		{
			Context.ServiceGO.GetComponent<MainPanelObject>().GameDialogController.gameObject.SetActive(true);
			
		}
	}

    public void SetTimeToMission(int time)
    {
        CurrentTime = time;
        UpdateLabel();
    }

    public void InitTimeToMission(int fulltimeMission, int time)
    {
        FullMissionTime = fulltimeMission;
        CurrentTime = time;

        UpdateLabel();
    }

    /// <summary>
    /// Displays the remaining time as minutes:seconds. For example, FullMissionTime 300 and
    /// CurrentTime 75 leave 225 seconds, shown as "3:45".
    /// </summary>
    public void UpdateLabel()
    {
        int fiveMinute = FullMissionTime - CurrentTime;

        int min = fiveMinute / 60;
        int sec = fiveMinute % 60;

		string time = string.Format("{0}:{1:00}", min, sec);
        LabelTime.text = time;
    }

    /// <summary>
    /// Each new priority button is placed one MAX_OFFSET_PRIORITY step further left; the third
    /// button added lands at x = 2 * -120 = -240.
    /// </summary>
    public void AddNewPriority(ControllerPriorityPrefab.PriorityColor priorityColor)
    { 
        GameObject go = NGUITools.AddChild(BasePriority, PriorityPrefab);
        go.GetComponent<ControllerPriorityPrefab>().Init(priorityColor);
        go.transform.localPosition = new Vector3(mvListPriority.Count * -MAX_OFFSET_PRIORITY, 0, 0);
        mvListPriority.Add(go);
        UIEventListener.Get(go).onClick = OnClikPriority;

    }

    /// <summary>
    /// Removes the first button with the given colour, then repositions every remaining button by
    /// its new index so the row has no gap.
    /// </summary>
    public void DelPriority(ControllerPriorityPrefab.PriorityColor priorityColor)
    { 
        GameObject go = mvListPriority.Find((GameObject del)=>{

            return del.GetComponent<ControllerPriorityPrefab>().priorityColor == priorityColor;
        });

        Debug.LogError(go);
        mvListPriority.Remove(go);
        Destroy(go);

        for (int i = 0; i < mvListPriority.Count; i++) {
            mvListPriority[i].transform.localPosition = new Vector3(i * -MAX_OFFSET_PRIORITY, 0, 0);
        }

    }


    /// <summary>
    /// Keeps at most one priority button selected. Clicking the selected button again does nothing,
    /// and choosing another one deselects the old button first.
    /// </summary>
    void OnClikPriority(GameObject go)
    {
        if (go == SelectPriority)
        {
            return;
        }

        if (SelectPriority != null)
        {
            SelectPriority.GetComponent<ControllerPriorityPrefab>().Select = false;
            SelectPriority = null;
        }

        SelectPriority = go;
        SelectPriority.GetComponent<ControllerPriorityPrefab>().Select = true;
    }

    /// <summary>
    /// Impact buttons stack downward by MAX_OFFSET_IMPACTS; the second button added sits at y =
    /// -150.
    /// </summary>
    public void AddNewImpact(string moduleId, int count, int reloadSec)
    {
        GameObject go = NGUITools.AddChild(BaseImpacts, ImpactsPrefab);
        go.GetComponent<ControllerImpactPrefab>().Init(moduleId, count, reloadSec);
        go.transform.localPosition = new Vector3(0, mvListImpacts.Count * -MAX_OFFSET_IMPACTS, 0);
        mvListImpacts.Add(go);
        UIEventListener.Get(go).onClick = OnClickImpact;

  
    }

    /// <summary>
    /// The id "----" marks an emptied slot and is ignored. Otherwise one charge is spent: a count
    /// of 3 becomes 2 and starts the reload, and a count of 1 drops to 0, which turns the slot into
    /// an empty "----" slot with no charges.
    /// </summary>
    public void OnUseImpacts(string moduleId)
    {
        if (moduleId == "----")
            return;


        // Find returns the first button with this module id, so a module is expected to appear in
        // only one slot.
        GameObject go = mvListImpacts.Find((GameObject del)=>{

            return del.GetComponent<ControllerImpactPrefab>().ModuleId == moduleId;
        });

        int count = go.GetComponent<ControllerImpactPrefab>().Count;
        count --;

        if (count <= 0)
        {
            go.GetComponent<ControllerImpactPrefab>().Init("----", 0, 3);
        }else
        {
            go.GetComponent<ControllerImpactPrefab>().UseImpact();
            go.GetComponent<ControllerImpactPrefab>().Count = count;
        }

    }

    /// <summary>
    /// Selecting a different impact consumes the one selected before it through OnUseImpacts.
    /// Clicking the already selected impact does nothing.
    /// </summary>
    public void OnClickImpact(GameObject go)
    {
        if (go == SelectImpact)
        {
            return;
        }
        
        if (SelectImpact != null)
        {
            SelectImpact.GetComponent<ControllerImpactPrefab>().Select = false;
            OnUseImpacts(SelectImpact.GetComponent<ControllerImpactPrefab>().ModuleId);
            SelectImpact = null;

            
        }
        
        SelectImpact = go;
        SelectImpact.GetComponent<ControllerImpactPrefab>().Select = true;  
    }

	/// <summary>
	/// Maps world x/z positions onto minimap-local x/y by dividing by the map's coordinate size and
	/// multiplying by the minimap's scale. For example, a camera at x 500 on a 1000-wide map with a
	/// 300-wide minimap sits at 150.
	/// </summary>
	void FixedUpdate () 
    {
		Vector3 posCamera = new Vector3(0,0,0);
		float rotate = 0;
		if (GameCamera != null)
		{
			Transform tCamera = GameCamera.transform;
			posCamera = new Vector3(tCamera.localPosition.x/GlobalSizeMap.SizeCoordX*SizeMiniMap.transform.localScale.x, tCamera.localPosition.z/GlobalSizeMap.SizeCoordY*SizeMiniMap.transform.localScale.y);
			// The camera's yaw is negated because it becomes a z rotation of the view-range marker
			// in the minimap's plane.
			rotate = -GameCamera.transform.localEulerAngles.y;

			MiniMapCameraViewRange.gameObject.transform.localPosition = posCamera;
			MiniMapCameraViewRange.gameObject.transform.localEulerAngles = new Vector3(0,0,rotate);
		}

		WarbotControl w = CreateScene.Instance.CharactersManager.GetWarbot(CreateScene.Instance.WarbotSelected);
		if (w != null)
		{
			Transform tw = w.transform;
			MiniMapMarkerPoint.transform.localPosition = new Vector3 (tw.localPosition.x / GlobalSizeMap.SizeCoordX * SizeMiniMap.transform.localScale.x, 
			                                                                                  tw.localPosition.z / GlobalSizeMap.SizeCoordY * SizeMiniMap.transform.localScale.y);

		}

	}

    /// <summary>
    /// The counter starts at 0 and increments once per frame; on the fourth frame it reaches 4,
    /// which passes the check and releases the camera lock.
    /// </summary>
    void Update()
    {
        if (IsUnlockCamera)
        {
            TimeUnlockCamera++;
            if (TimeUnlockCamera > 3)
            {
                IsLockCamera = false;
                IsUnlockCamera = false;
                TimeUnlockCamera = 0;
            }
        }
        
    }

    /// <summary>
    /// Only changes the target position the exit menu opens to; it does not move the menu by
    /// itself.
    /// </summary>
    public void HalfExitMenu()
    {
        ControllerExitMenu.SetHalfSize();        
    }
    public void ExitMenuHide()
    {
        NGUITools.SetActive(ControllerExitMenu.gameObject, false);
    }

    /// <summary>
    /// The battle HUD widgets are hidden while chat is active and shown again when it closes.
    /// </summary>
    public void ActiveChat(bool b)
    {
        BattleGuiUIComponent.SetActive(!b);
        IsActiveChat = b;
    }

}
