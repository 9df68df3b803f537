/*
 * Shows the blacklist panel: OnContactsReceived keeps only the contacts whose IsIgnored flag is
 * set, hands them to the ContactItems list and activates the panel's GameObject. Start wires the
 * close, delete and search buttons, and Hide deactivates the same GameObject.
 */
using Net.Galreto.Warbots.Logger;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Net.Galreto.Warbots.Model;

public class BlacklistPanelController : MonoBehaviour
{
    public GameObject Delete;
    public GameObject Search;
    public GameObject CloseButton;
    public ContactItems Contacts;

    public void Start ()
    {
        UIEventListener.Get(this.CloseButton).onClick = delegate (GameObject go)
        {
            Hide();
        }; 
        UIEventListener.Get(this.Delete).onClick = delegate (GameObject go)
        {
            DeleteContact();
        };
        UIEventListener.Get(this.Search).onClick = delegate (GameObject go)
        {
            BeginSearch();
        };
    }

    void BeginSearch ()
    {
        throw new UnsupportedOperationException();
    }

    public void Show()
    {

    }
    
    public void OnContactsReceived (List<Contact> contacts)
    {
        // Where filters lazily and ToList materializes the result, so a new List is passed on and
        // an empty input gives an empty blacklist.
        ShowBlacklist (contacts.Where (c => c.IsIgnored).ToList());
    }

    void ShowBlacklist (List<Contact> contacts)
    {
       
        this.Contacts.Init (contacts);
        NGUITools.SetActiveSelf(this.gameObject, true);
    }
    
    public void DeleteContact ()
    {
        // With no contact selected in the list, the method returns at once.
        var activeContact = Contacts.getActivatedContact();
        if (activeContact == null)
        {
            return;
        }


        Show();
    }

    public void Hide ()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }
}
