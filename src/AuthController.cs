using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

/// <summary>
/// Controller of the "Enter" scene. It signs the player in on the Game connection, reads the
/// account into PlayerContext.Account and then starts the preloading chain. With no saved login
/// data it creates an account and saves its login and password hash for the current server;
/// otherwise it logs in with the saved e-mail (or login) and hash. A rejected login shows the
/// error and the log-in tab; Context.IsShowRegistryWindow asks for that tab at once.
/// </summary>
public class AuthController : MonoBehaviour
{
    public LoginTabController LoginTab;
    public PreloadingController Preloading;

    private Connection connection;
    private bool loginFailed;

    void Awake()
    {
        // Both start hidden: the tab is shown on demand, preloading only after the account is read.
        LoginTab.gameObject.SetActive(false);
        Preloading.gameObject.SetActive(false);
        LoginTab.OnActionExitButton = OnLoginTabCancel;
    }

    void Start()
    {
        connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        if (Context.IsShowRegistryWindow)
        {
            Context.IsShowRegistryWindow = false;
            ShowLoginTab();
            return;
        }
        SignIn();
    }

    private void SignIn()
    {
        var auth = new AuthData
        {
            Login = AccountPrefs.GetLoginUID(),
            Email = AccountPrefs.GetLoginEMAIL(),
            PasswordHash = AccountPrefs.GetLoginHASH()
        };
        if (string.IsNullOrEmpty(auth.PasswordHash) || (string.IsNullOrEmpty(auth.Login) && string.IsNullOrEmpty(auth.Email)))
        {
            CreateAccount();
            return;
        }
        connection.SecurityService.Login(auth, OnLogin, OnLoginError);
    }

    private void CreateAccount()
    {
        connection.LoginErrorEvents = OnLoginError;
        // The guest login of the account creation needs a session that is not logged in.
        if (connection.IsLogined)
        {
            connection.LogoutEvents = CreateAccount;
            connection.Logout();
            return;
        }
        connection.SecurityService.CreateNewEmptyAccount(OnAccountCreated, OnCreateAccountError);
    }

    private void OnAccountCreated(WarbotAccountDTO account)
    {
        AccountPrefs.SetLoginUID(account.Login);
        AccountPrefs.SetLoginEMAIL(string.Empty);
        AccountPrefs.SetLoginHASH(account.PasswordHash);
        AccountPrefs.Save();
        SignIn();
    }

    private void OnCreateAccountError(string error)
    {
        Debug.LogWarning("create account error: " + error);
        MsgBox.ShowError(Localization.Localize("auth_controller_message_create_account_error"), MsgBoxButtons.OK, Retry);
    }

    private void OnLogin()
    {
        connection.PlayerService.GetInfo(OnAccountInfo);
    }

    private void OnAccountInfo(WarbotAccountDTO account, long maxNanoBots)
    {
        PlayerContext.Account = account;
        AccountPrefs.SaveAccount(account);
        Preloading.gameObject.SetActive(true);
    }

    /// <summary>
    /// A connect failure also arrives here (the connection is then not connected).
    /// </summary>
    private void OnLoginError(string error)
    {
        Debug.LogWarning("login error: " + error);
        if (!connection.IsConnected)
        {
            MsgBox.ShowError(Localization.Localize("auth_controller_message_connection_error"), MsgBoxButtons.OK, Retry);
            return;
        }
        loginFailed = true;
        MsgBox.ShowError(Localization.Localize("auth_controller_message_login_error"), MsgBoxButtons.OK, null);
        ShowLoginTab();
    }

    private void Retry(bool ok)
    {
        Application.LoadLevel("Enter");
    }

    private void ShowLoginTab()
    {
        NGUITools.SetActive(LoginTab.gameObject, true);
    }

    /// <summary>
    /// Leaving the tab signs in with the saved data; after a rejected login that data is useless,
    /// so it is forgotten and a new account is made.
    /// </summary>
    private void OnLoginTabCancel()
    {
        NGUITools.SetActive(LoginTab.gameObject, false);
        if (loginFailed)
        {
            loginFailed = false;
            AccountPrefs.SetLoginUID(string.Empty);
            AccountPrefs.SetLoginEMAIL(string.Empty);
            AccountPrefs.SetLoginHASH(string.Empty);
            AccountPrefs.Save();
        }
        SignIn();
    }
}
