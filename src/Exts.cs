/*
 * Sets a button's click action on its OnClickHandler component, replacing any earlier action;
 * without that component it only logs an error.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public static class Exts {
    public static void SetClickHandler(this UIButton button, System.Action action)
    {
        var handler = button.GetComponent<OnClickHandler>();
        if (handler == null)
        {
            Log.Error("ButtonClickHandler not defined for '{0}'!", button.gameObject.name);
            return;
        }

        handler.OnClickHandlers = action;
    }
}
