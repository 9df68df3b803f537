/*
 * Lists the player's missions as rows and keeps them current. Init takes the logged-in game
 * connection's missions viewer service and requests the missions. FillMissionsList updates the
 * resource display, sorts the missions, and creates or refreshes one row per mission id, setting
 * its text, timer, colour and click handler by status. Update repeats the request about every 10
 * seconds and, between refreshes, adds one second per second to the shown duration of online
 * missions. Clicking an online row loads Battle with that mission; completed and failed rows open
 * the mission result view.
 */
using System;
using System.Collections.Generic;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server.Service;

using UnityEngine;

using Random = UnityEngine.Random;

public class TerminalMissionInfo : MonoBehaviour {

    public GameObject Background;

	public WBPanel WbPanel;

	public UILabel TitleMission;

	public PrefabMissionInfoController PrefabMissionInfoController;

	private MissionsViewerService _missionsViewerService;

	/// <summary>
	/// Rows created so far, found by their controller's MissionId so that a mission keeps one row
	/// across refreshes.
	/// </summary>
	private List<GameObject> prefabMissionInfoControllers;

    private Connection _connection;

    /// <summary>
    /// Seconds gathered toward the next 10-second refresh; oneSec below gathers toward the next
    /// one-second timer tick.
    /// </summary>
    private float TimeOneMinute = 0.0f;

	private float oneSec = 0.0f;

	public void Awake() {
		prefabMissionInfoControllers = new List<GameObject>();
	} 

	public void Init() {
		_connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        if (!_connection.IsLogined) {
            Net.Galreto.Warbots.Logger.Log.Error("user isn't logined!");
			// The service then stays null, so GetMissionInfo does nothing, including when Update
			// calls it periodically.
			return;
		}

        _missionsViewerService = _connection.MissionsViewerService;
        // Each Init starts an empty row list, so the next fill clears the panel before adding
        // rows.
        prefabMissionInfoControllers = new List<GameObject>();
		WbPanel.Init();

        GetMissionInfo();
	}

	private void GetMissionInfo() {
		if (_missionsViewerService == null) {
			return;
		}
		_missionsViewerService.GetMissions(50, FillMissionsList);
	}

	/// <summary>
	/// Online missions come first, then ascending MissionId within each part: online 9, completed 3
	/// and online 5 sort as 5, 9, 3.
	/// </summary>
	static int SortDelegate(MissionViewInfo a, MissionViewInfo b) {

		if (a.StatusMission == MissionViewInfo.missionCompletedEnum.ONLINE && b.StatusMission != MissionViewInfo.missionCompletedEnum.ONLINE) {
			return -1;
		}
		if (b.StatusMission == MissionViewInfo.missionCompletedEnum.ONLINE && a.StatusMission != MissionViewInfo.missionCompletedEnum.ONLINE) {
			return 1;
		}

		if (a.MissionId > b.MissionId) {
            return 1;
        }
        else {
            return a.MissionId < b.MissionId ? -1 : 0;
        }
    }

    private void FillMissionsList(List<MissionViewInfo> mission, long ore, long gas, long nano) {

		// чтобы не чистить каждый раз список, а так же не трогать предудщий код, просто проверяем на количество дочерних обьектов. Они есть только при первом заходе.
		if (prefabMissionInfoControllers.Count <= 0) {
			WbPanel.Clear();
		}

		// Resources go to the stats panel only when the service object, its MainPanelObject and
		// the stats controller all exist.
		if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<MainPanelObject>() != null &&
			Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController != null) {
			Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController.SetResourcesInfo(PlayerContext.Account.GoldCount, ore, gas, nano);
		}

        mission.Sort(SortDelegate);
        foreach (var missionViewInfo in mission) {
			UpdateInformationOrAddChild(missionViewInfo);
		}
	}

	private void UpdateInformationOrAddChild(MissionViewInfo missionViewInfo) {
		// A new row is created only for an unseen MissionId. It is added to the panel and the row
		// list and given a SoundButton, whose sound the status branches below set.
		var child = prefabMissionInfoControllers.Find(g => g.GetComponent<PrefabMissionInfoController>().MissionId == missionViewInfo.MissionId);
		if (child == null) {
            child = NGUITools.AddChild(WbPanel.gameObject, PrefabMissionInfoController.gameObject);
			WbPanel.AddChild(child);
			prefabMissionInfoControllers.Add(child);
			child.AddComponent<SoundButton>();
			WbPanel.Reposition();
		}

        string buttonOnLine = Localization.Localize("BUTTON_ONLINE");
        string buttonFile = Localization.Localize("BUTTON_FAIL");
        string buttonComplete = Localization.Localize("BUTTON_COMPLETE");

		var missionController = child.GetComponent<PrefabMissionInfoController>();
		missionController.CountBotText.text = string.Format("{0}/{1}", missionViewInfo.LiveWarbotsCount, missionViewInfo.WarbotsCount);
        missionController.CountNameMission.text = MissionDesctiptions.GetMissionTitle(missionViewInfo.MissionTypeId);
		missionController.CountReitText.text = string.Empty + missionViewInfo.MissionRate;

		missionController.Duration = missionViewInfo.Duration;
		missionController.MissionTypeId = missionViewInfo.MissionTypeId;
		missionController.StatusMission = missionViewInfo.StatusMission;
		missionController.TimeText.text = formaterTime(missionViewInfo.Duration);
		// Update reads StatusMission and Duration back from the row to advance its timer.
		missionController.MissionId = (long) missionViewInfo.MissionId;

		if (missionViewInfo.StatusMission == MissionViewInfo.missionCompletedEnum.ONLINE) {
			missionController.ButtonText.color = Color.white;
			missionController.ButtonText.text = buttonOnLine;

            UIEventListener.Get(missionController.gameObject).onClick = ViewMission;
            missionController.GetComponent<SoundButton>().nameSound = "24";
        }
		else if (missionViewInfo.StatusMission == MissionViewInfo.missionCompletedEnum.NOT_COMPLETED) {
            missionController.ButtonText.color = Color.white;
            missionController.ButtonText.text = buttonOnLine;

            UIEventListener.Get(missionController.gameObject).onClick = null;
            missionController.GetComponent<SoundButton>().nameSound = "24";
            missionController.Button.gameObject.SetActive(false);
        }
		else if (missionViewInfo.StatusMission == MissionViewInfo.missionCompletedEnum.COMPLETED) {
            missionController.ButtonText.color = Color.green;
            missionController.ButtonText.text = buttonComplete;

            UIEventListener.Get(missionController.gameObject).onClick = DetailMission;
            missionController.GetComponent<SoundButton>().nameSound = "1";

        } else if (missionViewInfo.StatusMission == MissionViewInfo.missionCompletedEnum.FAIL) {
			missionController.ButtonText.color = Color.red;
			missionController.ButtonText.text = buttonFile;

            UIEventListener.Get(missionController.gameObject).onClick = DetailMission;
            missionController.GetComponent<SoundButton>().nameSound = "1";
        }

		// Размер анкор поинта соответствует размеру окна. адаптировать размер фона под него.
		if (Background.transform.localScale.x > 679) {
            var delossScreen = Background.transform.localScale.x - 679;
            var sizeBackground = delossScreen + 475;
            var othLocalPostion= delossScreen + 560;
            missionController.Button.transform.localPosition = new Vector3(othLocalPostion, 0, 0);
            var local = missionController.background.transform.localScale;
            missionController.background.transform.localScale = new Vector3(sizeBackground, local.y, 1);
        } 
           
	}

	private void ViewMission(GameObject go) {
		var missionController = go.GetComponent<PrefabMissionInfoController>();
		Net.Galreto.Warbots.Logger.Log.Debug("mission started = {0}", missionController.MissionId);
		// The mission id is stored before the asynchronous type request, so Battle loads with both
		// the id and the mission type in TempStorage.
		TempStorage.Put_MissionId(missionController.MissionId);
		_connection.TerminalService.GetMissionType(missionController.MissionTypeId, OnMissionTypeReceived);
	}

	private void OnMissionTypeReceived(MissionTypeDTO missionTypeDto) {
		TempStorage.Put_MissionTypeDTO(missionTypeDto);
		Application.LoadLevel("Battle");
	}

	private void DetailMission(GameObject go) {
		var missionId = go.GetComponent<PrefabMissionInfoController>().MissionId;
		Net.Galreto.Warbots.Logger.Log.Debug("mission started = {0}", missionId);
		MissionResults.ShowMissionResultAd(missionId, true);

	}

    public void Hide()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }

	/// <summary>
	/// Show only activates the panel and sets its title; Init is what fetches data.
	/// </summary>
	public void Show() {
		NGUITools.SetActiveSelf(gameObject, true);
		TitleMission.text = Localization.Localize("TERMINAL_ACCEPT_MISSION");
    }

	void Update() {
		TimeOneMinute += Time.deltaTime;
		// Subtracting instead of resetting keeps the leftover time. A server refresh rewrites each
		// row's Duration, replacing the seconds counted locally.
		if (TimeOneMinute > 10) {
            GetMissionInfo();
			TimeOneMinute -= 10;
        }
        oneSec += Time.deltaTime;
        if (oneSec >= 1)
        {
            oneSec -= 1;
            foreach (var o in prefabMissionInfoControllers)
            {
                var missionController = o.GetComponent<PrefabMissionInfoController>();
                if (missionController.StatusMission == MissionViewInfo.missionCompletedEnum.ONLINE)
                {
                    var duration = ++missionController.Duration;
                    missionController.TimeText.text = formaterTime(duration);
                }
            }
        }
	}

	/// <summary>
	/// Durations of a minute or more show minutes and two-digit seconds: 125 gives "2m:05s", 60
	/// gives "1m:00s", and 45 gives "45s".
	/// </summary>
	private string formaterTime(long time) {
        var result = string.Empty;
        var min = time / 60;
        var sec = time - min * 60;
		if (time >= 60) {
            result += string.Format("{0:D}m", min);
		}
		if (time >= 60) {
            result += string.Format(":{0:D2}s", sec);
		}
		else {
            result += string.Format("{0:D}s", sec);
		}
		return result;
    }
}
