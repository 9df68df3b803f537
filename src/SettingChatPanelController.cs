/*
 * Chat settings panel that picks which chat room the status bar follows and who may send invites.
 * Init loads the current choices into two popups, turning the stored room ids "*" and
 * "language_room_" into localized labels. Accept turns them back, stores the room in ChatsManager
 * and on the server, saves the invite group to ChatPrefs and closes the panel. Cancel and Close
 * save nothing.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using System.Collections.Generic;
using System;

public class SettingChatPanelController : MonoBehaviour {

    public GameObject AllSettingWindow;

    public PopupController StatusBarChatRoomSelector = null;
    public PopupController CanInviteUserGroupSelector = null;
    public GameObject AcceptBtn;
    public GameObject CancelBtn;
    public GameObject CloseBtn;

    public void Init() {

        StatusBarChatRoomSelector.Items = GetMyChatRooms();

        var selected = Context.ServiceGO.GetComponent<ChatsManager>().CurrentRoomSelect;

        // With no room stored, the first entry, the localized "*" room label, is chosen; any
        // stored id other than the two known ones is shown as it is.
        if (string.IsNullOrEmpty(selected))
            StatusBarChatRoomSelector.Selected = StatusBarChatRoomSelector.Items[0];
        else {
            if (selected.Equals("*")) selected = Localization.Localize("CHATROOM_*");
            else if (selected.Equals("language_room_")) selected = Localization.Localize("CHATROOM_LANGUAGE_ROOM");
            StatusBarChatRoomSelector.Selected = selected;
        }

        CanInviteUserGroupSelector.Items = GetCanInviteGroups();
        // The invite choice is stored as the raw ALL or FRIENDS text, so it needs no translation.
        var selectedInvite = ChatPrefs.GetCanInviteMe();
        if (string.IsNullOrEmpty(selectedInvite))
            CanInviteUserGroupSelector.Selected = CanInviteUserGroupSelector.Items[0];
        else {
            CanInviteUserGroupSelector.Selected = selectedInvite;
        }



        UIEventListener.Get(AcceptBtn).onClick = (o) => {
            AcceptButton();
        };

        UIEventListener.Get(CancelBtn).onClick = (o) => {
            Hide();
        };

        UIEventListener.Get(CloseBtn).onClick = (o) => {
            Hide();
        };      

    }

    /// <summary>
    /// Order matters: Init falls back to index 0 when no room is stored.
    /// </summary>
    private List<string> GetMyChatRooms() {
        List<string> list = new List<string>();

        list.Add(Localization.Localize("CHATROOM_*"));

        list.Add(Localization.Localize("CHATROOM_LANGUAGE_ROOM"));
        
        return list;

    }

    private List<string> GetCanInviteGroups() {
        List<string> list = new List<string>();

        list.Add("ALL");
        list.Add("FRIENDS");
        
        return list;

    }

    private void AcceptButton() {
        var selected = StatusBarChatRoomSelector.Selected;
        // Labels map back to internal ids; a value matching neither label is sent unchanged.
        if (selected.Equals(Localization.Localize("CHATROOM_*"))) selected = "*";
        else if(selected.Equals(Localization.Localize("CHATROOM_LANGUAGE_ROOM"))) selected = "language_room_";
        
        // Without a ChatsManager the room choice is dropped, but the invite setting is still
        // saved.
        if (Context.ServiceGO.GetComponent<ChatsManager>() != null) {
            Context.ServiceGO.GetComponent<ChatsManager>().CurrentRoomSelect = selected;
            
            Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
            connection.OtherService.DefineVariable("SAVE_SELECT_CHAT_ROOM", selected);
        }

        var selectedInvite = CanInviteUserGroupSelector.Selected;
        ChatPrefs.SetCanInviteMe(selectedInvite);
        ChatPrefs.Save();
        Hide();
    }

    public void Show() {
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide() {
        NGUITools.SetActive(AllSettingWindow, true);
        NGUITools.SetActive(gameObject, false);
    }
}
