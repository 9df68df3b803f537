/*
 * Handles the login tab, with button handlers bound in Awake. Cancel raises OnActionExitButton,
 * and the recovery button opens a web page. Enter validates the typed email and password, stores
 * the email together with a hash of both, and reloads the Enter scene. No server call is made
 * here; only the stored preferences carry the login forward.
 */
using UnityEngine;

public class LoginTabController : MonoBehaviour
{
    public GameObject CancelButton;
    public GameObject EnterButton;
    public GameObject RecoveryPasswordButton;
    public UIInput EmailInput;
    public UIInput PasswordInput;
    public System.Action OnActionExitButton;

    // Use this for initialization
    void Awake()
    {
        UIEventListener.Get(CancelButton).onClick = OnClickCancelButton;
        UIEventListener.Get(EnterButton).onClick = OnClickEnterButton;
        UIEventListener.Get(RecoveryPasswordButton).onClick = OnClickRecoveryPasswordButton;
    }

    private void OnClickCancelButton(GameObject go)
    {
        if (OnActionExitButton != null)
        {
            OnActionExitButton();
        }
    }

    private void OnClickRecoveryPasswordButton(GameObject go)
    {
        Application.OpenURL("http://game-portal.example/remember");
    }

    private void OnClickEnterButton(GameObject go)
    {
        string email = EmailInput.text;
        string pass = PasswordInput.text;
        // The email check only needs an '@' and a '.' somewhere, in any order; e.g. "a.b@c" passes
        // and "a@b" fails.
        bool a = email.IndexOf('@') != -1;
        bool b = email.IndexOf('.') != -1;
        if (!a || !b)
        {
            MsgBox.ShowError(Localization.Localize("REG_EMAIL_NOT_CORRECTED"), MsgBoxButtons.OK, null);
            return;
        }
        // Any non-empty password is accepted here, while registration demands at least 8
        // characters.
        if (pass.Length <= 0)
        {
            MsgBox.ShowError(Localization.Localize("REG_PASSWORD_NOT_CORRECTED"), MsgBoxButtons.OK, null);
            return;
        }
        // Only the hash is persisted, never the plain password.
        string hash64 = WARTools.GetHASH64FromEMailAndPassword(email, pass);
        AccountPrefs.SetLoginEMAIL(email);
        AccountPrefs.SetLoginHASH(hash64);
        AccountPrefs.Save();
        Application.LoadLevel("Enter");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
