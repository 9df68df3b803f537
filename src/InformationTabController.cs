/*
 * Shows the logged-in account's avatar and stored email, and handles the tab's buttons. Ok and
 * Cancel both only raise OnActionCancelClick. Logout asks for confirmation in a message box and,
 * if accepted, wipes the stored login and reloads the Enter scene. Init must run before the
 * buttons respond, because it binds their click handlers.
 */
using Net.Galreto.Warbots;
using UnityEngine;

public class InformationTabController: MonoBehaviour
{
    public PrefabAvatarController avatar;
    public UILabel informationLabel;
    public GameObject LogoutButton;
    public GameObject CancelButton;
    public GameObject OkButton;
    public System.Action OnActionCancelClick;

        // Use this for initialization
	void Start () {
		
	}

    public void Init()
    {
        UIEventListener.Get(LogoutButton).onClick = OnClickLogoutButton;
        UIEventListener.Get(CancelButton).onClick = OnClickCancelButton;
        UIEventListener.Get(OkButton).onClick = OnClickOkButton;
        avatar.Init(PlayerContext.Account.AvatarId, PrefabAvatarController.enumAvatar.SMALL);
        informationLabel.text = "[ffffff]" + Localization.Localize("REG_INFORMATION_FOR_PLAYER") + " : [66c8be]" + AccountPrefs.GetLoginEMAIL();

    }

    private void OnClickOkButton(GameObject go)
    {
        // Ok behaves exactly like Cancel; passing null is harmless because the sender is never
        // read.
        OnClickCancelButton(null);
    }

    private void OnClickCancelButton(GameObject go)
    {
        if (OnActionCancelClick != null)
        {
            OnActionCancelClick();
        }
    }

    private void OnClickLogoutButton(GameObject go)
    {
        MsgBox.ShowInfo(Localization.Localize("REG_INFROMATION_LOGOUT"), MsgBoxButtons.ACCEPT_CANCEL, OnClickForMsgBox);
    }

    private void OnClickForMsgBox(bool logout)
    {
        // A declined or cancelled message box leaves the account untouched.
        if (!logout)
        {
            return;
        }
        // The account login and the stored UID, email and hash are all emptied and saved before
        // the scene loads, so the persisted preferences hold no login details when Enter starts.
        PlayerContext.Account.Login = string.Empty;
        AccountPrefs.SaveAccount(PlayerContext.Account);
        AccountPrefs.SetLoginUID(string.Empty);
        AccountPrefs.SetLoginEMAIL(string.Empty);
        AccountPrefs.SetLoginHASH(string.Empty);
        AccountPrefs.Save();
        Application.LoadLevel("Enter");
    }

        // Update is called once per frame
	void Update () {
		
	}
}
