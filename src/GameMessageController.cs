/*
 * Counts down ten seconds in a message window, then cancels the mission, marks it as not to be
 * shown again and loads the Bridge level or the tutorial's level. Clicking either mask destroys
 * the window, which also stops the countdown.
 */
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public class GameMessageController : MonoBehaviour 
{
    public UILabel TextMessage;
    public UILabel TextTime;
    public UILabel TextSec;
    public GameObject Mask;
    public GameObject Mask2;

    private int CountSec;

	// Use this for initialization
	void Start () 
    {
	    // The text is prefixed with an NGUI colour tag.
	    TextMessage.text = "[66c8be]" + Localization.Localize("MESSAGE_WINDOW_TEXT");
	    TextSec.text = "[66c8be]" + Localization.Localize("MESSAGE_WINDOW_TEXT_SEC");

	    UIEventListener.Get(Mask).onClick = OnClick;
	    UIEventListener.Get(Mask2).onClick = OnClick;

	    CountSec = 10;
	    // The first tick runs at once, so the display starts at 09 and reaches 00 nine seconds
	    // later.
	    InvokeRepeating("UpdateTime", 0, 1);
	}

    private void SetTime(int time)
    {
        string sec = string.Empty;

        // Pads to two digits: 7 shows as 07, and 10 stays 10.
        if (time < 10)
        {
            sec = "0";
        }

        sec += time;
        TextTime.text = sec;
    }

    private void OnClick(GameObject go)
    {
        GameObject.Destroy(gameObject);
    }

    private void UpdateTime()
    {
        CountSec--;


        // InvokeRepeating is stopped once the countdown ends, so CancelMission is called only once.
        if (CountSec <= 0)
        {
            CountSec = 0;
            CancelInvoke("UpdateTime");
            DisconnectionMission.CancelMission(CancelMissionComplete);
        }

        SetTime(CountSec);
    }

    void Update () 
    {
	}

    /// <summary>
    /// Throws if the game connection is not logged in, before the loading screen is hidden or any
    /// level loads. The stored mission id is read first and cleared only after the server call.
    /// </summary>
    private void CancelMissionComplete()
    {
        string levelName = "Bridge";
        if (Context.IsActiveTutorial)
        {
            levelName = Context.ServiceGO.GetComponent<TutorialController>().GetLevelName();
        }

        Connection connection = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        long missionId = connection.MissionService.GetMissionId();

        Connection connection1 = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        if (!connection1.IsLogined) { throw new SystemException("conn isn't loggined"); }
        connection1.MissionService.DontWantToSeeMission(missionId);

        LoadingScreenController.Instance.Hide();
        connection.MissionService.ClearMissionId();
        Application.LoadLevel(levelName);
    }
}
