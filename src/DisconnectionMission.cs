/*
 * Cancels, on the server, each listed mission that is still ONLINE and of kind TUTORIAL or NONE,
 * and then runs a callback supplied by the caller. CancelMission stores the callback in static
 * state and requests the mission list, passing 50. OnMissionStatus walks the reply and issues the
 * cancellations.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public static class DisconnectionMission
{
    public static System.Action OnAction;
    public static void CancelMission(System.Action action)
    {
        // The callback lives in a static field, so a second call made before the first reply
        // arrives replaces the earlier callback.
        OnAction = action;
        var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.MissionsViewerService.GetMissions(50, OnMissionStatus);
    }

    private static void OnMissionStatus(List<MissionViewInfo> mission, long ore, long gas, long nano)
    {
        var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        foreach (var item in mission)
        {
            if (item.StatusMission == MissionViewInfo.missionCompletedEnum.ONLINE)
            {
                // Missions without a MissionType are skipped. The callback runs after the loop
                // whether or not anything was cancelled.
                if (item.MissionType.HasValue && (item.MissionType.Value == MissionTypeKind.TUTORIAL || item.MissionType.Value == MissionTypeKind.NONE))
                {
                    Debug.LogError("MISSION CANCEL := " + item.MissionId);
                    connection.MissionService.CancelTutorialMission(item.MissionId.Value);
                }
            }
        }
        if (OnAction != null)
        {
            OnAction();
        }
    }
}
