/*
 * Keeps a table of conversation tabs keyed by room name, with at most one tab selected.
 * AddConversation creates a tab from the prefab and routes its selection back to OnActivated.
 * OnActivated deselects the previous tab, clears the new tab's unread state and raises
 * OnConversationSelect. NotifyNewMessage marks a tab unread, and Remove destroys a tab and falls
 * back to the room named "*".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots.Logger;

public class ConversationItems : MonoBehaviour
{
    public UITable Container;
    public GameObject ConversationPrefab;
    private ConversationItem _prevActivated;
    public Action<ChatRoom> OnConversationSelect;
    public UICamera Camera;

    private Dictionary<string, ConversationItem> _conversationItems = new Dictionary<string, ConversationItem>();

    public void OnEnabled ()
    {
        Log.Debug ("################# ConversationItems enabled");
    }

    public void AddConversation (ChatRoom room, ConversationItemOrder order)
    {
        var convItemGo = NGUITools.AddChild (Container.gameObject, ConversationPrefab);

        string name = string.Empty;
        // The child is named "A" for Top and "Z" for Bottom and keeps an empty name for any other
        // order, so a table that sorts children by name puts Top tabs before Bottom ones.
        if (order == ConversationItemOrder.Top)
        {
            name = "A";
        }
        else if (order == ConversationItemOrder.Bottom)
        {
            name = "Z";
        }
        convItemGo.name = name;
        
        var convItem = convItemGo.GetComponent<ConversationItem>();
        convItem.Init(room);
        convItem.OnSelected = this.OnActivated;
        convItem.transform.GetComponentsInChildren<UILabelTripleDot>(true) [0].UiCamera = this.Camera;
        // Dictionary.Add throws on a room name that is already present, and by then the tab's
        // GameObject has already been created.
        this._conversationItems.Add(room.Name, convItem);

        this.Container.Reposition();

        Log.Debug ("ci added");
    }

    public void FixedUpdate ()
    {
        this.Container.Reposition();
    }

    public void NotifyNewMessage (string roomName)
    {
        if (_conversationItems.ContainsKey(roomName))
        {
            _conversationItems[roomName].State = ConversationState.NewMessage;
        }
    }

    public void OnActivated (ConversationItem convItem)
    {
        Log.Debug("need activate {0}", convItem._room.Name);
        // Activating the tab that is already selected does nothing and raises no event.
        if (this._prevActivated != convItem)
        {
            if (_prevActivated != null)
            {
                _prevActivated.Selected = false;
            }

            convItem.Selected = true;
            convItem.State = ConversationState.Normal;
            _prevActivated =convItem;

            Log.Debug("activate {0}", convItem._room.Name);
            if (OnConversationSelect != null)
            {
                OnConversationSelect.Invoke(convItem._room);
            }
        }        
    }

    public void Activate (ChatRoom room)
    {
        // Indexing throws KeyNotFoundException for a room that has no tab.
        var convItem = this._conversationItems[room.Name];
        OnActivated(convItem);
    }

    public void Remove (string convName)
    {
        // The entry is removed from the dictionary when the GameObject is destroyed; the room "*" must
        // have a tab, or the lookup below throws.
        var convItem = this._conversationItems[convName];
        Destroy (convItem.gameObject);
        this._conversationItems.Remove(convName);
        Container.repositionNow = true;

        OnActivated(_conversationItems["*"]);
    }
}
