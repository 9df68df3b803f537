using UnityEngine;

/// Popups and menus for the GUI system
public class Popup
{
    /// <summary>
    /// A hash of a fixed string gives the same control ID every GUI pass, so hotControl matches
    /// across events.
    /// </summary>
    static int popupListHash = "PopupList".GetHashCode();

    // A popup list with default button and box styles
    static public bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, object[] list, GUIStyle listStyle)
    {
        return List(position, ref showList, ref listEntry, buttonContent, list, "button", "box", listStyle);
    }

    // A popup list with custom styles
    static public bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, object[] list, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
    {
        int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);     // Get control ID
        bool done = false;

        switch (Event.current.GetTypeForControl(controlID))                             // Process event based on type
        {
            case EventType.MouseDown:
                if (position.Contains(Event.current.mousePosition))                     // User clicked inside popup, show list
                {
                    // Taking hotControl routes the later mouse-up to this control even if it
                    // happens outside position.
                    GUIUtility.hotControl = controlID;
                    showList = true;
                }
                break;
            case EventType.MouseUp:
                // The list is still drawn on this mouse-up, so SelectionGrid takes the click
                // before the list closes.
                if (showList)
                    done = true;
                break;
        }
        if (showList)                                                                   // When button pressed, show the list
        {
            string[] simpleList = new string[list.Length];
            for (int i = 0; i < list.Length; i++)                                       // Copy all the elements as strings
            {
                // Entries must be strings. Anything else throws here.
                simpleList[i] = (string)list[i];
            }
            // 20 px per row, drawn from the button's top and covering it.
            Rect listRect = new Rect(position.x, position.y, position.width, list.Length * 20);     // List rectangle
            GUI.Box(listRect, string.Empty, boxStyle);
            listEntry = GUI.SelectionGrid(listRect, listEntry, simpleList, 1, listStyle);       // Items in grid
        }
        else
        {
            GUI.Label(position, buttonContent, buttonStyle);                                // Show button
        }
        if (done)
        {
            showList = false;
        }
        // True on every close, even if the entry did not change. Callers reload on each close.
        return done;                                                                        // Return TRUE when ready
    }
}
