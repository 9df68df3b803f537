/*
 * Shows the friends panel. OnContactsReceived keeps the contacts not marked IsIgnored, the
 * complement of what the blacklist panel shows, and ShowFriends sets a localized count title,
 * fills the ContactItems list and activates the panel. Start wires the close, begin-chat and
 * delete buttons; both contact actions do nothing unless a contact is selected in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class FriendsPanelController : MonoBehaviour
{
    /// <summary>
    /// This localization key's text is a format string, and the number of friends is passed as its
    /// first argument.
    /// </summary>
    private const string FRIENDS_COUNT_TITLE_FORMAT = "FRIENDS_COUNT_TITLE_FORMAT";

    public GameObject BeginChat;
    public GameObject NewMessage;
    public GameObject DeleteFriend;
    public GameObject InviteGame;
    public GameObject Search;
    public GameObject Close;

    public ContactItems Contacts;
    public UILabel Title;


    public void Start()
    {
        UIEventListener.Get (this.Close).onClick = delegate (GameObject go) {
            Hide();
        };
        UIEventListener.Get (this.BeginChat).onClick = delegate (GameObject go) {
            BeginChatClick();
        };
        UIEventListener.Get (this.DeleteFriend).onClick = delegate (GameObject go) {
            DeleteFriendClick();
        };
    }

    public void BeginChatClick ()
    {
        var activeContact = Contacts.getActivatedContact();
        if (activeContact == null)
        {
            return;
        }


        // With a contact selected, beginning a chat closes the panel.
        Hide();
    }

    public void DeleteFriendClick()
    {
        var activeContact = Contacts.getActivatedContact();
        if (activeContact == null)
        {
            return;
        }

        
        Show();
    }

    public void Show ()
    {
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void OnContactsReceived (List<Contact> contacts)
    {
        ShowFriends(contacts.Where(c => !c.IsIgnored).ToList());
    }

    void ShowFriends (List<Contact> contacts)
    {
        string template = Localization.Localize(FRIENDS_COUNT_TITLE_FORMAT);
        this.Title.text = string.Format(template, contacts.Count);
        this.Contacts.Init (contacts);
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void Hide ()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

}
