/*
 * Runs the contact search panel. Show clears the query and the result list and opens the panel,
 * and OnSearchResult fills the ContactItems list with the contacts found. Start wires the search,
 * begin-chat, add-friend and close buttons; the contact actions return at once when no contact is
 * selected in the list.
 */
using Net.Galreto.Warbots.Logger;
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class SearchPanelController : MonoBehaviour
{
    public UIInput SearchInput;
    public GameObject SearchButton;
    public GameObject BeginChat;
    public GameObject NewMessage;
    public GameObject AddFriend;
    public GameObject InviteGame;
    public GameObject Complaint;
    public GameObject CloseButton;

    public ContactItems Contacts;

    private void Start ()
    {
        UIEventListener.Get(this.SearchButton).onClick = delegate (GameObject go)
        {
            Search();
        };
        UIEventListener.Get(this.BeginChat).onClick = delegate (GameObject go)
        {
            BeginChatContact();
        };
        UIEventListener.Get(this.AddFriend).onClick = delegate (GameObject go)
        {
            AddFriendContact();
        };
        UIEventListener.Get (this.CloseButton).onClick = delegate (GameObject go) {
            Hide();
        };
    }

    void BeginChatContact ()
    {
        var activeContact = Contacts.getActivatedContact();
        if (activeContact == null)
        {
            return;
        }

        // Beginning a chat with the selected contact closes the panel.
        Hide();
    }

    void AddFriendContact()
    {
        var activeContact = Contacts.getActivatedContact();
        if (activeContact == null)
        {
            return;
        }
    }

    public void Show ()
    {
        SearchInput.text = string.Empty;
        Contacts.Clear(); // СПИСОК ПУСТОЙ, ПОКА НЕ ИДЕТ ПОИСК
        // The reset happens before activation, so the panel opens already cleared.
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void Hide ()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    void Search ()
    {
        string searchStr = SearchInput.text;
    }

    void OnSearchResult (List<Contact> foundContacts)
    {
        Contacts.Init (foundContacts);
    }
}
