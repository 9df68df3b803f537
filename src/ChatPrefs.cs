/*
 * Stores two chat options, the status-bar chatroom and the can-invite-me setting, as strings in
 * PreviewLabs PlayerPrefs. The setters do not flush, so Save must be called to run
 * PlayerPrefs.Flush.
 */
using PreviewLabs;

public class ChatPrefs {
    private const string StatusbarChatroomPref = "STATUSBAR_CHATROOM_PREF";

    private const string CanInviteMePref = "CAN_INVITE_ME";

    public static string GetStatusbarChatroom()
    {
        return PlayerPrefs.GetString(StatusbarChatroomPref);
    }

    public static void SetStatusbarChatroom(string pref)
    {
        PlayerPrefs.SetString(StatusbarChatroomPref, pref);
    }

    public static string GetCanInviteMe()
    {
        return PlayerPrefs.GetString(CanInviteMePref);
    }

    public static void SetCanInviteMe(string pref)
    {
        PlayerPrefs.SetString(CanInviteMePref, pref);
    }

    public static void Save()
    {
        PlayerPrefs.Flush();
    }
}
