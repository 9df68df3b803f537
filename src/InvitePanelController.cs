/*
 * Shows a game invitation from a contact, with localized text naming the sender. Show stores the
 * contact and fills the label. In the handlers wired in Start, the accept, decline, blacklist and
 * close buttons each hide the panel.
 */
using System;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class InvitePanelController : MonoBehaviour
{
    private const string INVITE_TEXT_FORMAT = "INVITE_TEXT_FORMAT";

    public GameObject Accept;
    public GameObject Decline;
    public GameObject Blacklist;
    public GameObject Close;

    public UILabel InviteText;
    public UITexture Avatar;

    public Action<Contact> OnAcceptInvite;
    public Action<Contact> OnDeclineInvite;
    public Action<Contact> OnBlacklist;
        
    /// <summary>
    /// The contact given to the latest Show; null until then.
    /// </summary>
    private Contact _contact = null;

    public void Start()
    {
        UIEventListener.Get(this.Close).onClick = delegate (GameObject go)
        {
            Hide();
        };
        UIEventListener.Get(this.Accept).onClick = delegate (GameObject go)
        {
            OnAcceptClick();
        };
        UIEventListener.Get(this.Decline).onClick = delegate (GameObject go)
        {
            OnDeclineClick();
        };
        UIEventListener.Get(this.Blacklist).onClick = delegate (GameObject go)
        {
            OnBlacklistClick();
        };
    }

    void OnAcceptClick ()
    {

        Hide();
    }

    void OnDeclineClick ()
    {
       
        Hide();
    }

    void OnBlacklistClick()
    {
        Hide();
    }

    public void Show (Contact contact)
    {
        this._contact = contact;
        this.InviteText.text = BuildInviteText(this._contact);
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void Hide ()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    string BuildInviteText (Contact contact)
    {
        string template = Localization.Localize(INVITE_TEXT_FORMAT);
        // Only the template is uppercased, before formatting, so the nickname keeps its own case;
        // uppercasing leaves the braces and digits of placeholders such as {0} intact.
        return string.Format(template.ToUpper(), contact.Nickname);
    }
}
