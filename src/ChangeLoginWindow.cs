/*
 * Lets the player change their account login after re-entering the password. Config must run first
 * to fill the window and supply the account, service and callback. OK checks the password against
 * the saved account hash and asks the security service to change the login. Only the success
 * callback copies the new login and hash into the account, saves it and closes the window.
 */
using System;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming
public class ChangeLoginWindow : MonoBehaviour {
    // ReSharper restore InconsistentNaming  
    public UILabel Title;
    public UILabel OldValue;
    public UIInput NewValue;
    public UIInput Password;
    public UIButton OkButton;
    public UIButton CancelButton;

    private SecurityService _secSvc;
    private WarbotAccountDTO _account;

    private LoginData _tempLoginData;

    private Action _onLoginChanged;

    private void Start() {
        OkButton.GetComponent<OnClickHandler>().OnClickHandlers = OnOkClick;
        CancelButton.GetComponent<OnClickHandler>().OnClickHandlers = OnCancelClick;
    }

    public void Config(string title, WarbotAccountDTO account, SecurityService securityService, Action onLoginChanged) {
        Title.text = title;
        _account = account;
        _secSvc = securityService;
        OldValue.text = _account.Login;
        NewValue.text = null;
        _onLoginChanged = onLoginChanged;
    }

    private void OnOkClick() {
        var password = Password.text;
        // The hash mixes the login shown as the old value with the typed password, so it matches
        // the saved hash only while that label holds the current login.
        var curPassHash = SecurityUtils.CalcHash(OldValue.text, password);
        var accPassHash = AccountPrefs.GetAccount().PasswordHash;
        Log.Debug("checking password");
        if (!accPassHash.Equals(curPassHash)) {
            Log.Warn("password not valid");
            // A wrong password only logs a warning; the window stays open and nothing is sent.
            return;
        }

        var newLogin = NewValue.text;
        // Because the hash includes the login, the same password needs a new hash under the new
        // name.
        var newPassHash = SecurityUtils.CalcHash(newLogin, password);

        // Held until the server answers; OnLoginChanged copies these values, not its own argument.
        _tempLoginData = new LoginData(newLogin, newPassHash);
        _secSvc.ChangeLogin(newLogin, newPassHash, OnLoginChanged, OnLoginChangeError);
    }

    private void OnLoginChanged(string newLogin) {
        _account.Login = _tempLoginData.Login;
        _account.PasswordHash = _tempLoginData.PasswordHash;

        AccountPrefs.SaveAccount(_account);
        Log.Debug("Login changed");
        if (_onLoginChanged != null) {
            _onLoginChanged();
        }

        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// A failed change only logs; the account and the window are left as they were.
    /// </summary>
    private void OnLoginChangeError(string errType) {
        Log.Warn("LoginChangeError '{0}'", errType);
    }

    private void OnCancelClick() {
        NGUITools.SetActive(gameObject, false);
    }

    private struct LoginData {
        public LoginData(string login, string passwordHash) {
            Login = login;
            PasswordHash = passwordHash;
        }

        public string Login;
        public string PasswordHash;
    }
}
