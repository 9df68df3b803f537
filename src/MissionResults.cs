/*
 * Passes a mission id and display flags from static fields to the result scene that it loads.
 * MissionResultController reads MissionId and IsAdditive when that scene starts.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class MissionResults
{
    public static long? MissionId;
    public static int? ShowButtonExit;
    public static MissionTypeDTO MissionTypeDto;

    public static bool IsAdditive = false;

    public static void ShowMissionResult(long missionId)
    {
        // The values are cleared first, so the tutorial redirect leaves no old id behind for the
        // result screen to request.
        MissionId = null;
        ShowButtonExit = null;
		if (Context.IsActiveTutorial)
		{
			Application.LoadLevel("Bridge");
			return;
		}
        Log.Debug("show result for mission [missionId = {0}]", missionId);
        MissionId = missionId;
        MissionTypeDto=TempStorage.Get_MissionTypeDTO();
        IsAdditive = false;
        // PVP missions open PVPResult; every other kind opens MissionResult.
        if (MissionTypeDto.Kind.Value != MissionTypeKind.PVP)
        {
            Application.LoadLevel("MissionResult");
        }
        else if (MissionTypeDto.Kind.Value == MissionTypeKind.PVP)
        {
            Application.LoadLevel("PVPResult");
        }
    }

    /// <summary>
    /// Loads MissionResult on top of the current scene. IsAdditive makes the controller show stars
    /// without animation and close by destroying itself. ShowButtonExit stores the flag as 1 or 0.
    /// </summary>
    public static void ShowMissionResultAd(long missionId, bool showButton)
    {
        MissionId = null;
        ShowButtonExit = null;
        IsAdditive = true;

        Log.Debug("show result for mission [missionId = {0}]", missionId);
        MissionId = missionId;
        ShowButtonExit = showButton ? 1 : 0;

        Application.LoadLevelAdditive("MissionResult");
    }
}
