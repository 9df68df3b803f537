/*
 * Builds a scrolling list of chat message rows from a prefab, keyed by message object, and keeps
 * the view pinned to the newest entry. Init clears and refills the table, and the public
 * AddMessage appends one row; both then scroll to the bottom. During the first 50 frames, Update
 * also re-runs the layout and the scroll on every frame.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class MessageItems : MonoBehaviour
{
    public UITable Container;
    public UIPanel Panel;

    private UIDraggablePanel _draggablePanel;
    public GameObject MessageItemPrefab;
    public UILabel Title;

    private Dictionary<ChatMessage, MessageItem> _messageItems = new Dictionary<ChatMessage, MessageItem>();

    /// <summary>
    /// Counts down the frames left for the forced reposition and scroll in Update.
    /// </summary>
    int i = 50;
    public void SetTitle (string title)
    {
        Title.text = title.ToUpper();
    }

    public void Init (List<ChatMessage> messages)
    {
        // clear
        Transform containerTransform = this.Container.gameObject.transform;
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs and every child is reached.
        for (int i = 0; i < containerTransform.childCount; i++)
        {
            var child = containerTransform.GetChild(i);
            Destroy (child.gameObject);
        }
        _messageItems.Clear();

        Container.Reposition();

        foreach (var message in messages)
        {
            AddMessage (message, false);
        }

        ScrollDown();

        Container.repositionNow = true;
    }
    
    void AddMessage (ChatMessage message, bool reposition)
    {
        var miGo = NGUITools.AddChild (Container.gameObject, MessageItemPrefab);
        miGo.GetComponentInChildren<StretchUILabelToClipPanel>().Panel = this.Panel;

        var mi = miGo.GetComponent<MessageItem>();
        mi.Init (message);
        mi.OnSelected = this.OnMessageSelected;

        // Adding the same message object twice throws, since each dictionary key must be unique.
        _messageItems.Add (message, mi);

        Container.repositionNow = true;
    }

    public void ScrollDown ()
    {
        if (_draggablePanel == null)
        {
            _draggablePanel = this.Panel.GetComponent<UIDraggablePanel> ();
        }
        // A drag amount of (0, 1) means the horizontal start and the vertical end, which is the
        // bottom of the list.
        _draggablePanel.SetDragAmount(0, 1, false);
    }

    public void AddMessage (ChatMessage message)
    {
        AddMessage(message, true);

        ScrollDown();
    }

    public void Update ()
    {
        if (i > 0)
        {
            OnEnabled();
            ScrollDown();
            i--;
        }
    }

    public void OnEnabled ()
    {
        this.Container.Reposition();
        this.Container.repositionNow = true;
    }

    public void OnMessageSelected (MessageItem mi)
    {
        Log.Debug("selected message = {0}", mi._message.Message);
    }
}
