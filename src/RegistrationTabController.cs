/*
 * Handles the registration form. The register click validates the email and password, hashes them,
 * keeps the email and hash, and calls Register on the game connection's SecurityService. The
 * callbacks finish the flow: OnActionDone clears the error, persists the email and hash and raises
 * OnActionShowInformation, while OnActionError shows a localized error. EMAILText and Hash carry
 * the values from the click to the success callback.
 */
using Net.Galreto.Warbots;
using UnityEngine;

public class RegistrationTabController : MonoBehaviour
{
    public GameObject CancelButton;
    public GameObject RegistarationButton;
    public GameObject EnterToAccountButton;
    
    public UIInput EmailInput;
    public UIInput PasswordInput;
    public UIInput RepeatPasswordInput;
    public UILabel ErrorLabel;

    public System.Action OnActionExitButton;
    public System.Action OnActionShowInformation;
    
    // Use this for initialization
    void Awake ()
    {
        UIEventListener.Get(CancelButton).onClick = OnClickCancelButton;
        UIEventListener.Get(RegistarationButton).onClick = OnClickRegistrationButton;
        UIEventListener.Get(EnterToAccountButton).onClick = OnClickEnterToAccountButton;
        // The error label starts hidden and is shown only when SetError receives text.
        ErrorLabel.gameObject.SetActive(false);
    }

    private void OnClickEnterToAccountButton(GameObject go)
    {
        Context.IsShowRegistryWindow = true;
        Application.LoadLevel("Enter");
    }

    private void OnClickRegistrationButton(GameObject go)
    {
        string email = EmailInput.text;
        string pass = PasswordInput.text;
        string repeatPass = RepeatPasswordInput.text;
        // Same loose email check as login: any '@' and any '.' anywhere in the text.
        bool a = email.IndexOf('@') != -1;
        bool b = email.IndexOf('.') != -1;
        if (!a || !b)
        {
            SetError(Localization.Localize("REG_EMAIL_NOT_CORRECTED"));
            return;
        }
        // Checks run in the order email, length of at least 8, then match, so only the first
        // failure is shown.
        if (pass.Length < 8)
        {
            SetError(Localization.Localize("REG_PASSWORD_SMALL_LENGTH"));
            return;
        }
        if (pass != repeatPass)
        {
            SetError(Localization.Localize("REG_PASSWORD_NOT_MATCH"));
            return;
        }
        string hash64 = WARTools.GetHASH64FromEMailAndPassword(email, pass);
        // Kept in fields because the success callback takes no arguments.
        EMAILText = email;
        Hash = hash64;
        var connection = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        connection.SecurityService.Register(email, hash64, OnActionDone, OnActionError);
    }

    /// <summary>
    /// Null or empty text hides the label and keeps its old text; any other text shows the label
    /// and replaces it.
    /// </summary>
    private void SetError(string text)
    {
        if (!ErrorLabel.gameObject.activeSelf && !string.IsNullOrEmpty(text))
        {
            ErrorLabel.gameObject.SetActive(true);
        }
        else if (ErrorLabel.gameObject.activeSelf && string.IsNullOrEmpty(text))
        {
            ErrorLabel.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(text))
        {
            ErrorLabel.text = text;
        }
    }

    private void OnActionError(string error)
    {
        Debug.LogError("error := " + error);
        // The server's error string picks the localization key; e.g. error "X" looks up
        // "REG_ERROR_X".
        SetError(Localization.Localize("REG_ERROR_" + error));
    }

    string EMAILText;
    string Hash;

    /// <summary>
    /// Credentials are saved only after the server confirms, so this class stores nothing for a
    /// failed registration.
    /// </summary>
    private void OnActionDone()
    {
        SetError(null);
        AccountPrefs.SetLoginEMAIL(EMAILText);
        AccountPrefs.SetLoginHASH(Hash);
        AccountPrefs.Save();
        if (OnActionShowInformation != null)
        {
            OnActionShowInformation();
        }
    }

    private void OnClickCancelButton(GameObject go)
    {
        if (OnActionExitButton != null)
        {
            OnActionExitButton();
        }
    }

    // Update is called once per frame
	void Update () {
		
	}
}
