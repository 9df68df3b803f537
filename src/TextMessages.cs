/*
 * Formats chat messages as colored, timestamped lines and passes them to a ChatPanelController.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class TextMessages : MonoBehaviour
{
    public UILabel Title;

    public ChatPanelController ChatPanelController;

    public void SetTitle (string title)
    {
    }

    public void Init (List<ChatMessage> messages)
    {
        // Init is called on the controller before any line is added, and a null list leaves the
        // controller with that call alone.
        ChatPanelController.Init ();

        if (messages != null)
        {
            foreach (var message in messages)
            {
                AddMessage (message);
            }
        }
    }

    public void Update ()
    {
    }

    public void AddMessage (ChatMessage message)
    {
        // Unlike the MessageItem format, the message text here has no closing [-] tag.
        var text = string.Format ("[07635a][{0:HH:mm:ss}][-] [66c8be]{1}:[-] [ffffff]{2}", message.Timestamp, message.Author, message.Message);
        ChatPanelController.AddMessage (text);
    }
}
