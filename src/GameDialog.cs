/*
 * Opens the dialog scene additively after storing the window id and answer callback in static
 * fields, which the dialog controller reads in its Start.
 */
using System;
using Net.Galreto.Warbots.Logger;

public class GameDialog
{
    public static string WindowId;
    public static Action<string, string> _onActionGameDialog; 
    

    public static void ShowGameDialog(string windowId)
    {
        ShowGameDialog(windowId, null);
    }

    public static void ShowGameDialog(string windowId, Action<string, string> onActionGameDialog)
    {
        WindowId = windowId;
        _onActionGameDialog = onActionGameDialog;
        Log.Debug("Show GameDialog");
        UnityEngine.Application.LoadLevelAdditive("GameDialog");
    }
}
