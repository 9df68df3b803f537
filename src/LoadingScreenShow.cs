using System;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

/// <summary>
/// Stores the target level in the static LevelName, then additively loads the "LoadingScreen"
/// scene, leaving the name there for other code to read.
/// </summary>
public class LoadingScreenShow
{
    public static string LevelName;

    public static void ShowMissionResult(String levelName)
    {
        LevelName = String.Empty;
        Log.Debug("Loading Level :=  " + levelName);
        LevelName = levelName;
        Application.LoadLevelAdditive("LoadingScreen");
    }
}
