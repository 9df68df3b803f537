/*
 * Displays one chat message as a single NGUI-colored line and forwards clicks to OnSelected.
 */
using System;
using UnityEngine;

public class MessageItem : MonoBehaviour
{
    public UILabel MessageLabel;
    public ChatMessage _message;

    public Action<MessageItem> OnSelected;

    public void Init (ChatMessage msg)
    {
        this._message = msg;
        UpdateText();
    }

    void UpdateText ()
    {
        // Each [rrggbb] tag colors the text up to the next [-]. The timestamp uses a 24-hour
        // clock, so 14:05:09 shows as [14:05:09].
        this.MessageLabel.text = string.Format("[07635a][{0:HH:mm:ss}][-] [66c8be]{1}:[-] [ffffff]{2}[-]", _message.Timestamp, _message.Author, _message.Message);
    }

    public void OnClick ()
    {
        if (this.OnSelected != null)
        {
            OnSelected(this);
        }
    }

}
