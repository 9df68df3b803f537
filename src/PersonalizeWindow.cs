/*
 * Edits the signed-in account. Init copies the account and service into the form. OK closes the
 * window if nothing changed; otherwise it checks the password, email and country and sends an
 * updated account to the server. On success the account is saved locally. If the login or password
 * hash changed, the shared account is cleared and the "Enter" scene is loaded so the player signs
 * in again; otherwise the form is refilled.
 */
using System.Text.RegularExpressions;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class PersonalizeWindow : MonoBehaviour {
    public UIButton OkButton;
    public UIButton CancelButton;
    public UIInput Nick;
    public UIInput Login;
    public UIInput Password;
    public UIInput ConfirmPassword;
    public ValueSelector Country;
    public UIInput Email;
    public UICheckbox RememberLogin;
    public ErrorsController ErrorsController;

    private WarbotAccountDTO _account;
    private SecurityService _sec;

    public void Start() {
        OkButton.GetComponent<OnClickHandler>().OnClickHandlers = OnOkButtonClick;
        CancelButton.GetComponent<OnClickHandler>().OnClickHandlers = OnCancelClick;
    }

    private void OnCancelClick() {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Errors are cleared first so that messages from an earlier attempt don't pile up in
    /// ErrorsController.
    /// </summary>
    private void OnOkButtonClick() {
        ErrorsController.Clear();
        Log.Debug("OnOkClick");
        var login = Login.text;
        var nick = Nick.text;
        var email = Email.text;
        var passwd = Password.text;
        var confPasswd = ConfirmPassword.text;
        var country = Country.SelectedValue;

        // An empty password means the password is unchanged, so only the other fields are compared
        // with the stored account.
        if (login.Equals(_account.Login) && nick.Equals(_account.NickName) && 
            email.Equals(_account.Email) && string.IsNullOrEmpty(passwd) && country.Equals(_account.Country)) {
            Log.Debug("nothing changed");
            AccountPrefs.Save();
            Deactivate();
            return;
        }

        var isValid = true;

        // An invalid password shows all three rule messages at once. The confirmation is compared
        // only after the password passes.
        if (!string.IsNullOrEmpty(passwd)) {
            if (!IsPasswordValid(passwd)) {
                isValid = false;
                ErrorsController.ShowPasswordError("must_be_set");
                ErrorsController.ShowPasswordError("must_be_alphanumeric");
                ErrorsController.ShowPasswordError("must_be_from_3_to_15_characters");
            } else if (!passwd.Equals(confPasswd)) {
                isValid = false;
                ErrorsController.ShowPasswordError("must_be_same");
            }
        } 

        if (string.IsNullOrEmpty(email)) {
            isValid = false;
            ErrorsController.ShowEmailError("must_be_set");
        }

        if (string.IsNullOrEmpty(country)) {
            isValid = false;
            ErrorsController.ShowCountryError("must_be_set");
        }

        if (isValid) {
            Log.Debug("form is valid");
            // A new account object is sent that carries only these fields. The hash is built from
            // the login and the new password, or the stored hash is kept when no new password was
            // typed.
            var updAcc = new WarbotAccountDTO();
            updAcc.Login = login;
            updAcc.NickName = nick;
            updAcc.Email = email;
            if (!string.IsNullOrEmpty(passwd)) {
                updAcc.PasswordHash = SecurityUtils.CalcHash(login, passwd);
            } else {
                updAcc.PasswordHash = _account.PasswordHash;
            }
            updAcc.Country = country;

            _sec.ChandeMyAccountInfo(updAcc, AccountInfoChanged, ChangeAccountError);
        }
    }

    private void Deactivate() {
        NGUITools.SetActive(gameObject, false);
    }

    public void AccountInfoChanged(WarbotAccountDTO account) {
        AccountPrefs.Save();
        Log.Info("Account data changed successful");
        AccountPrefs.SaveAccount(account);

        // Compares with the account from before the change, so a new login or password makes the
        // player sign in again.
        if (!_account.Login.Equals(account.Login) || !_account.PasswordHash.Equals(account.PasswordHash)) {
            Log.Debug("Need to relogin!");
            PlayerContext.Account = null;
            Application.LoadLevel("Enter");
        } else {
            _account = account;
            FillForm();
            Log.Debug("login or password not changed");
        }

        Deactivate();
    }

    public void ChangeAccountError(string error) {
        Log.Error("can't change account info. reason = '{0}'", error);
    }

    public static bool IsPasswordValid(string password) {
        return IsAlphaNumeric(password) && password.Length >= 3 && password.Length <= 15;
    }

    public static bool IsLoginValid(string login) {
        return login.Length >= 3 && login.Length <= 15 && IsAlphaNumeric(login);
    }

    public static bool IsNickValid(string nickname) {
        return nickname.Length >= 3 && nickname.Length <= 20;
    }

    /// <summary>
    /// The pattern also accepts whitespace and commas, and it matches an empty string, so the
    /// length checks have to reject empty values. Example: "ab c" passes both this check and
    /// IsPasswordValid, since it has 4 characters.
    /// </summary>
    public static bool IsAlphaNumeric(string strToCheck) {
        var objAlphaPattern = new Regex(@"^[a-zA-Z0-9\s,]*$");
        return objAlphaPattern.IsMatch(strToCheck);
    }

    private void FillForm() {
        Nick.text = _account.NickName;
        // A nickname or login that has already been changed once becomes read-only.
        Nick.ReadOnly = _account.NicknameChangesCount > 0;
        Login.text = _account.Login;
        Login.ReadOnly = _account.LoginChangesCount > 0;

        Country.SelectedValue = _account.Country;

        // The country list is read from a text resource named by the current language, one entry
        // per line. Without that resource the form cannot be filled, and the method throws.
        TextAsset txtAsset = Resources.Load("Other/countries_" + Localization.instance.currentLanguage) as TextAsset;
        if (txtAsset == null) throw new System.SystemException("countries list not defined");
        
        var countries = txtAsset.text.Split('\n');

        Country.Items = countries;

        SetInputValue(Email, _account.Email);
        Password.text = null;
        ConfirmPassword.text = null;
    }

    private void SetInputValue(UIInput input, object value) {
        input.text = value != null ? value.ToString() : string.Empty;
    }

    public void Init(WarbotAccountDTO account, SecurityService secSvc) {
        _account = account;
        _sec = secSvc;
        FillForm();
        Log.Debug("PersonalizeWindow inited.");
    }
}
