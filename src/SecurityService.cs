/*
 * Wraps the account-related server commands of a game client. Each public method stores the
 * caller's callbacks in fields, builds an SFSObject payload and sends a "security.*" request over
 * the shared Connection. The server's reply arrives later through HandleResponse, which the
 * constructor registers for every response command. HandleResponse matches the command, decodes
 * the payload, refreshes the cached _account when the reply carries account bytes, and calls the
 * waiting callback. Most operations keep a success/error pair that is cleared after either one
 * fires, so each registered callback runs at most once. Account creation may first log in under a
 * random guest name and continue from the connection's login-success hook.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;

public class SecurityService : IResponseHandler
{
    /// <summary>
    /// Each operation uses one request command and one or two reply commands. The reply strings
    /// double as switch labels in HandleResponse, so renaming one here changes both the
    /// registration and the dispatch.
    /// </summary>
    private const string CreateAccountReq = "security.CreateAccount";
    private const string AccountCreatedResp = "security.AccountCreated";
    private const string CreateAccountErrorResp = "security.CreateAccountError";
    
    private const string ChangeLoginReq = "security.ChangeLogin";
    private const string LoginChangedResp = "security.LoginChanged";
    private const string LoginChangeErrorResp = "security.LoginChangeError";

    private const string ChangeNickNameReq = "security.ChangeNickName";
    private const string NickNameChangedResp = "security.NickNameChanged";
    private const string NickNameChangeErrorResp = "security.NickNameChangeError";

    private const string GetMyAccountInfoReq = "security.GetMyAccountInfo";
    private const string MyAccountInfoResp = "security.MyAccountInfo";

    private const string ChangeMyAccountInfoReq = "security.ChangeMyAccountInfo";
    private const string MyAccountInfoChangedResp = "security.MyAccountInfoChanged";
    private const string ChangeMyAccountInfoErrorResp = "security.ChangeMyAccountInfoError";

    private const string WakeUpUserReq = "security.UserWakeUp";
    private const string WakeUpUserChangedResp = "security.UserWakeUpChanged";
    private const string WakeUpUserChangeErrorResp = "security.UserWakeUpChangeError";

	private const string RegisterReq = "security.Register";
	private const string RegisterDoneResp = "security.RegisterDone";
	private const string RegisterErrorResp = "security.RegisterError";

    private readonly Connection _conn;

    /// <summary>
    /// Callback pairs for pending operations. A new request overwrites whatever pair was waiting,
    /// so only the latest caller of an operation is notified.
    /// </summary>
    public Action<WarbotAccountDTO> OnAccountCreatedHandler;
    public Action<string> OnCreateAccountErrorHandler;

    public Action<string> OnLoginChanged;
    public Action<string> OnLoginChangeError;

    public Action<string> OnNickNameChanged;
    public Action<string> OnNickNameChangeError;


    public Action OnWakeUpUserChange;
    public Action<string> OnWakeUpUserChangeError;

    public Action<WarbotAccountDTO> OnMyAccountInfoChanged;
    public Action<string> OnChangeMyAccountInfoError;


    /// <summary>
    /// Last account decoded from an AccountCreated, MyAccountInfo or MyAccountInfoChanged reply; it
    /// stays null until one of those arrives.
    /// </summary>
    public WarbotAccountDTO _account;

	/// <summary>
	/// Unlike the other pairs, these are never cleared after firing, so repeated register replies
	/// reach the same callbacks again.
	/// </summary>
	public Action OnRegisterDone = null;
	public Action<string> OnRegisterError = null;

    /// <summary>
    /// One-shot callback for GetMyAccountInfo; that operation has no error reply, so it is cleared
    /// only after a successful reply.
    /// </summary>
    private OnMyAccountInfo _onMyAccountInfoAction;

    /// <summary>
    /// Login carried from CreateNewAccount into CreateNewAccountAction, which may run later from
    /// the login-success hook.
    /// </summary>
    private string _newLogin;

	public delegate void OnMyAccountInfo(WarbotAccountDTO account);

    public SecurityService(Connection conn)
    {
        _conn = conn;

        // Thirteen registrations, one per reply constant, all routed to this instance's
        // HandleResponse.
        _conn.AddResponseHandler(AccountCreatedResp, this);
        _conn.AddResponseHandler(CreateAccountErrorResp, this);
        _conn.AddResponseHandler(MyAccountInfoResp, this);
        _conn.AddResponseHandler(LoginChangedResp, this);
        _conn.AddResponseHandler(LoginChangeErrorResp, this);
        _conn.AddResponseHandler(NickNameChangedResp, this);
        _conn.AddResponseHandler(NickNameChangeErrorResp, this);
        _conn.AddResponseHandler(MyAccountInfoChangedResp, this);
        _conn.AddResponseHandler(ChangeMyAccountInfoErrorResp, this);
        _conn.AddResponseHandler(WakeUpUserChangedResp, this);
        _conn.AddResponseHandler(WakeUpUserChangeErrorResp, this);
        _conn.AddResponseHandler(RegisterDoneResp, this);
        _conn.AddResponseHandler(RegisterErrorResp, this);
    }

    public bool IsReady
    {
        // Reflects only the connection state; a connected but not yet logged-in connection still
        // reports ready.
        get { return _conn.IsConnected; }
    }

    /// <summary>
    /// Dispatches by reply command name. For a success/error pair, clearing happens only inside the
    /// null check of the callback that fired, so a reply with no waiting callback is only logged
    /// and leaves the other half set.
    /// </summary>
    public void HandleResponse(string cmd, object parms)
    {

        // Cast is unchecked, so a payload that is not an ISFSObject throws InvalidCastException
        // before any case runs.
        ISFSObject p = (ISFSObject) parms;
        string err = null;
        switch (cmd)
        {
            case AccountCreatedResp:
                Log.Debug("account created");

                // The "info" byte array is decoded into a WarbotAccountDTO and cached even when no
                // callback is waiting.
                _account = WarbotAccountDTOTransformer.ToObject(p.GetByteArray("info").Bytes);


                // Clearing both halves after the call means a late duplicate reply cannot fire the
                // caller's success or error callback again.
                if (OnAccountCreatedHandler != null)
                {
                    OnAccountCreatedHandler(_account);
                    OnAccountCreatedHandler = null;
                    OnCreateAccountErrorHandler = null;
                }

                break;

            case CreateAccountErrorResp:
                // The error type string is passed unchanged to the caller's error callback.
                err = p.GetUtfString("type").ToString();
                Log.Error("CreateAccountError. ErrType = " + err);

                if (OnCreateAccountErrorHandler != null)
                {
                    OnCreateAccountErrorHandler(err);
                    OnAccountCreatedHandler = null;
                    OnCreateAccountErrorHandler = null;
                }

                break;

            case MyAccountInfoResp:
                _account = WarbotAccountDTOTransformer.ToObject(p.GetByteArray("info").Bytes);
                Log.Debug("MyAccountInfo received. login = '{0}', nick = '{1}'", _account.Login, _account.NickName);

                // The callback is copied to no local, so it is cleared only after it returns; a
                // handler that calls GetMyAccountInfo again has its new callback wiped.
                if (_onMyAccountInfoAction != null)
                {
                    _onMyAccountInfoAction(_account);
                    _onMyAccountInfoAction = null;
                }

                break;

            // Same decoding as MyAccountInfo; the server's echoed account replaces the cache
            // rather than the DTO the caller sent.
            case MyAccountInfoChangedResp:
                _account = WarbotAccountDTOTransformer.ToObject(p.GetByteArray("info").Bytes);
                Log.Debug("MyAccountInfo changed. login = '{0}', nick = '{1}'", _account.Login, _account.NickName);

                if (OnMyAccountInfoChanged != null)
                {
                    OnMyAccountInfoChanged(_account);
                    OnMyAccountInfoChanged = null;
                    OnChangeMyAccountInfoError = null;
                }

                break;

            case ChangeMyAccountInfoErrorResp:
                err = p.GetUtfString("type").ToString();
                Log.Error("ChangeMyAccountInfo. ErrType = " + err);

                if (OnChangeMyAccountInfoError != null)
                {
                    OnChangeMyAccountInfoError(err);
                    OnMyAccountInfoChanged = null;
                    OnChangeMyAccountInfoError = null;
                }

                break;

            // The callback receives the login the server reports in "currentLogin", not the value
            // passed to ChangeLogin.
            case LoginChangedResp:
                string currentLogin = p.GetUtfString("currentLogin");
                Log.Debug("Login changed newLogin = {0}", currentLogin);

                if (OnLoginChanged != null)
                {
                    OnLoginChanged(currentLogin);
                    OnLoginChanged = null;
                    OnLoginChangeError = null;
                }
                break;

            case LoginChangeErrorResp:
                err = p.GetUtfString("type");
                Log.Debug("Login change error. type = {0}", err);

                if (OnLoginChangeError != null)
                {
                    OnLoginChangeError(err);
                    OnLoginChanged = null;
                    OnLoginChangeError = null;
                }
                break;

            case NickNameChangedResp:
                string currentNickName = p.GetUtfString("currentNickName");
                Log.Debug("NickName changed newNick = {0}", currentNickName);

                if (OnNickNameChanged != null)
                {
                    OnNickNameChanged(currentNickName);
                    OnNickNameChanged = null;
                    OnNickNameChangeError = null;
                }
                break;

            case NickNameChangeErrorResp:
                err = p.GetUtfString("type");
                Log.Debug("NickName change error. type = {0}", err);

                if (OnNickNameChangeError != null)
                {
                    OnNickNameChangeError(err);
                    OnNickNameChanged = null;
                    OnNickNameChangeError = null;
                }
                break;

            // This reply carries no data; only the notification is forwarded.
            case WakeUpUserChangedResp:
                Log.Debug("user info change.");

                if (OnWakeUpUserChange != null)
                {
                    OnWakeUpUserChange();
                    OnWakeUpUserChange = null;
                    OnWakeUpUserChangeError = null;
                }
                break;

            case WakeUpUserChangeErrorResp:
                err = p.GetUtfString("type");
                Log.Debug("user info chage error. type = {0}", err);

                if (OnWakeUpUserChangeError != null)
                {
                    OnWakeUpUserChangeError(err);
                    OnWakeUpUserChange = null;
                    OnWakeUpUserChangeError = null;
                }
                break;

			// Register replies have no clearing, and the success reply reads nothing from the
			// payload.
			case RegisterDoneResp:
				if (OnRegisterDone != null)
					OnRegisterDone();
				break;

			case RegisterErrorResp:
			    if (OnRegisterError != null)
				    OnRegisterError(p.GetUtfString("type"));
				break;
        }
    }

    /// <summary>
    /// Always logs in as a fresh guest before sending the request, even if the connection is
    /// already logged in.
    /// </summary>
    public void CreateNewEmptyAccount(Action<WarbotAccountDTO> newAccountCreatedHandle, Action<string> createNewAccountErrorHandle)
    {
        OnAccountCreatedHandler = newAccountCreatedHandle;
        OnCreateAccountErrorHandler = createNewAccountErrorHandle;

        // Assigning the hook replaces any login-success handler set earlier on the connection; the
        // create request is sent from inside that hook.
        _conn.LoginSuccessEvents = CreateNewEmptAccountAction;
        _conn.Login(GenerateGuestLogin(), string.Empty, "WBSecurity");
    }

    /// <summary>
    /// If already connected and logged in, the request goes out at once; otherwise a guest login
    /// runs first and the request follows from the hook.
    /// </summary>
    public void CreateNewAccount(string login, Action<WarbotAccountDTO> newAccountCreatedHandle, Action<string> createNewAccountErrorHandle)
    {
        OnAccountCreatedHandler = newAccountCreatedHandle;
        OnCreateAccountErrorHandler = createNewAccountErrorHandle;

        _newLogin = login;

        // Both checks are needed because CreateAccount refuses to send unless the connection is
        // connected and logged in.
        if (_conn.IsConnected && _conn.IsLogined)
        {
            CreateNewAccountAction();
        }
        else
        {
            _conn.LoginSuccessEvents = CreateNewAccountAction;
            _conn.Login(GenerateGuestLogin(), string.Empty, "WBSecurity");
        }
    }

    /// <summary>
    /// Builds a throwaway password for the new login. 16 random bytes become a 24-character Base64
    /// string that is hashed with the login. Only the hash is sent, and the password itself is not
    /// kept.
    /// </summary>
    private void CreateNewAccountAction()
    {
        byte[] password = new byte[16];
        RandomNumberGenerator.Create().GetBytes(password);
        string passwordHash = SecurityUtils.CalcHash(_newLogin, Convert.ToBase64String(password));
        CreateAccount(_newLogin, passwordHash);
    }

    /// <summary>
    /// Sends the create request with an empty payload, leaving the server to fill in the account.
    /// </summary>
    private void CreateNewEmptAccountAction()
    {
        if (_conn.IsConnected && _conn.IsLogined)
        {
            SFSObject parms = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(CreateAccountReq, parms);
            _conn.Send(request);
            Log.Debug("create account request sent");
        }
        else
        {
            Log.Error("Not connected!");
        }
    }

    /// <summary>
    /// Sends login and hash as UTF strings. When the connection is down, it only logs an error, so
    /// neither create callback fires.
    /// </summary>
    private void CreateAccount(string login, string passwordHash)
    {
        Debug.Log("secsvc: create account = " + login);
        if (_conn.IsConnected && _conn.IsLogined)
        {
            SFSObject parms = new SFSObject();
            parms.PutUtfString("login", login);
            parms.PutUtfString("passwordHash", passwordHash);
            ExtensionRequest request = new ExtensionRequest(CreateAccountReq, parms);
            _conn.Send(request);
            Log.Debug("create account request sent");
        }
        else
        {
            Log.Error("Not connected!");
        }
    }

    /// <summary>
    /// GetNonZeroBytes fills all four bytes with nonzero values, and BitConverter reads them as an
    /// Int32 in the machine's byte order.
    /// </summary>
    private static string GenerateGuestLogin()
    {
        byte[] bytes = new byte[4];
        var rng = RandomNumberGenerator.Create();
        rng.GetNonZeroBytes(bytes);
        var random = BitConverter.ToInt32(bytes, 0);

        // to positive value
        random = random & 0x7ffffffe;

		// The mask clears the sign bit and the lowest bit, so the number is non-negative and even.
		// On little-endian, bytes 01 01 01 81 give 0x81010101, which masks to 0x01010100 and
		// yields "guest#16843008".
		return "guest#" + random;
    }

    /// <summary>
    /// Returns candidate login names per runtime platform. Android gives real device accounts, the
    /// editors give a fixed list, iPhone gives null, and any other platform throws.
    /// </summary>
    public string[] GetAvailableLogins()
    {
        var platform = Application.platform;

        switch (platform)
        {
            case RuntimePlatform.Android:
                Log.Info("RP = Android");
                // The using blocks dispose the Java class handles; the objects obtained through
                // them are not disposed here.
                using (AndroidJavaClass accountManager = new AndroidJavaClass("android.accounts.AccountManager"))
                {
                    using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                        var application = activity.Call<AndroidJavaObject>("getApplication");
                        var instance = accountManager.CallStatic<AndroidJavaObject>("get", application);
                        var rez = instance.Call<AndroidJavaObject>("getAccountsByType", "com.google");

                        // Converts the Java account array and reads each element's "name" field.
                        // With no such accounts, this yields an empty array, not null.
                        var temp = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(rez.GetRawObject());
                        var logins = new string[temp.Length];

                        for (int i = 0; i < temp.Length; ++i)
                        {
                            logins[i] = temp[i].Get<string>("name");
                        }

                        return logins;
                    }
                }

            case RuntimePlatform.IPhonePlayer:
                Log.Info("RP = IPhone");
                // Callers must handle null here, unlike the editor cases that return three names.
                return null;

            case RuntimePlatform.WindowsEditor:
                Log.Info("RP = WinEditor");
                return new string[] {"gamer", "programmer", "tester"};

            case RuntimePlatform.OSXEditor:
                Log.Info("RP = OSXEditor");
                return new string[] {"gamer", "programmer", "tester"};

            default:
                Log.Info("rp = NOT SUPPORTED");
                // Any other platform, including standalone desktop players, reaches this throw.
                throw new Exception(string.Format("RuntimePlatform '{0}' not supported!!!", platform));
        }
    }

    /// <summary>
    /// There is no error reply for this request, so a failure leaves the callback stored until the
    /// next successful MyAccountInfo reply.
    /// </summary>
    public void GetMyAccountInfo(OnMyAccountInfo onMyAccountInfoAction)
    {
        _onMyAccountInfoAction = onMyAccountInfoAction;
        _conn.Send(new ExtensionRequest(GetMyAccountInfoReq, new SFSObject()));
        Log.Debug("Request MyAccountInfo sent");
    }

    /// <summary>
    /// The whole DTO is serialized into "newInfo"; the callback later receives the server's decoded
    /// reply rather than this argument.
    /// </summary>
    public void ChandeMyAccountInfo(WarbotAccountDTO account, 
        Action<WarbotAccountDTO> myAccountInfoChangedCallback, 
        Action<string> changeMyAccountInfoError)
    {
        OnMyAccountInfoChanged = myAccountInfoChangedCallback;
        OnChangeMyAccountInfoError = changeMyAccountInfoError;

        ISFSObject parms = new SFSObject();
        parms.PutByteArray("newInfo", new ByteArray(WarbotAccountDTOTransformer.ToArray(account)));
        _conn.Send(new ExtensionRequest(ChangeMyAccountInfoReq, parms));
    }

    /// <summary>
    /// Sends the new login with a password hash the caller has already computed.
    /// </summary>
    public void ChangeLogin(string newLogin, string newHash, Action<string> onLoginChanged, Action<string> onLoginChangeError)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("newLogin", newLogin);
        parms.PutUtfString("newPasswordHash", newHash);
        _conn.Send(new ExtensionRequest(ChangeLoginReq, parms));
        Log.Debug("change login request sent");

        // The callbacks are stored after Send returns, so they are in place only for replies that
        // are dispatched after this method finishes.
        OnLoginChanged = onLoginChanged;
        OnLoginChangeError = onLoginChangeError;
    }

    public void ChangeNickName(string newNickName, Action<string> onNickNameChanged, Action<string> onNickNameChangeError)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("newNickName", newNickName);
        _conn.Send(new ExtensionRequest(ChangeNickNameReq, parms));
        Log.Debug("change nick request sent");

        OnNickNameChanged = onNickNameChanged;
        OnNickNameChangeError = onNickNameChangeError;
    }

    /// <summary>
    /// The sex value travels as a single byte and the avatar as a string id; the success callback
    /// takes no arguments.
    /// </summary>
    public void WakeUpUser(string userNick, byte userSex, string userAvatar,
           Action onWakeUpChanged, Action<string> onWakeUpChangeError)
    {
        OnWakeUpUserChange = onWakeUpChanged;
        OnWakeUpUserChangeError = onWakeUpChangeError;

        ISFSObject parms = new SFSObject();
        parms.PutUtfString("userNick", userNick);
        parms.PutByte("userSex", userSex);
        parms.PutUtfString("userAvatarId", userAvatar);
        
        _conn.Send(new ExtensionRequest(WakeUpUserReq, parms));
    }

    /// <summary>
    /// Replaces the connection's login success and error hooks with wrappers around the given
    /// callbacks. If a session already exists, it logs out first and logs in again from the logout
    /// hook.
    /// </summary>
    public void Login(AuthData authData, Action onLoginHandler, Action<string> onErrorLoginHandler)
    {
        //ниже переопределяются обработчики и есть возможность быть выбитым в логин.
        _conn.LoginSuccessEvents = () => onLoginHandler();
        _conn.LoginErrorEvents = (error) => onErrorLoginHandler(error);
        // Logging out first means the new login starts only after the connection reports the
        // logout through LogoutEvents.
        if (_conn.IsLogined)
        {
            Debug.Log("isLogined");

            // The closure captures authData, so the later login uses the same credentials passed
            // to this call.
            _conn.LogoutEvents = () =>
            {
                Login(authData);
            };
            _conn.Logout();
        }
        else
        {
            Login(authData);
        }
    }

    /// <summary>
    /// Passes the credentials with a fixed zone or extension name, unlike the guest logins, which
    /// use "WBSecurity".
    /// </summary>
    private void Login(AuthData authData)
    {
        _conn.Login(authData, "WarBots");
    }

    /// <summary>
    /// The callbacks persist across calls until overwritten, because the register reply cases never
    /// clear them.
    /// </summary>
    public void Register(string email, string hash, Action onActionDone, Action<string> onActionError)
	{
		OnRegisterDone = onActionDone;
		OnRegisterError = onActionError;

		ISFSObject parms = new SFSObject();
		parms.PutUtfString("email", email);
		parms.PutUtfString("passwordHash", hash);
		// Sent by command name through SendEx, while the other operations build an
		// ExtensionRequest directly.
		_conn.SendEx(RegisterReq, parms);
	}
}
