/*
 * On click, asks the briefing service to start a mission of a fixed type. When the server answers,
 * it stores the mission id and loads the Battle scene.
 */
using UnityEngine;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;

public class StartOneBotMission : MonoBehaviour {

	public void OnClick(){
        Log.Debug("try to start one-bot mission");

        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        BriefingService svc = connection.BriefingService;

        NewMissionDTO newMission = new NewMissionDTO();
        newMission.MissionTypeId = "test1";

        // The third callback is passed as null, so no handler is given for that outcome.
        svc.StartMission(newMission, OnMissionStarted, null);
	}

    public void OnMissionStarted(CurrentMissionDTO curMission){
        // The id is stored before the scene change so that it can be read once Battle has loaded.
        TempStorage.Put_MissionId(curMission.MissionId);
        Application.LoadLevel("Battle");
    }
}
