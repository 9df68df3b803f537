/*
 * Wraps one SmartFox client whose constructor registers listeners for the connection, login,
 * logout and extension-response events. Login opens the connection first when needed, and holds
 * the login request until OnConnection reports success. Extension responses go by command name to
 * every handler added through AddResponseHandler. The one exception is the reconnect-to-new-server
 * command, which updates the default host and port and then raises its event. A separate queue of
 * actions, filled by AddTask, runs when ExecuteTask is called.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.War.Chat;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Server.Service;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Net.Galreto.Warbots.Server.Connection
{
    /// <summary>
    /// One SmartFox link: connects on the first login, routes each extension response to the
    /// handlers registered for its name, and owns one instance of each service. Events are handed
    /// out by ProcessEvents on the caller's thread.
    /// </summary>
    public class Connection
    {
        public delegate void ConnectionLost(string error, bool showDialogError);

        public delegate void ReconnectiontoNewServer();

        /// <summary>
        /// The response name below is caught in OnExtensionResponse before the handler table is
        /// looked up.
        /// </summary>
        private const string ImAliveReq = "other.ImAlive";
        private const string ReconnectToNewServerResp = "other.ReconnectToNewServer";

        private readonly SmartFoxConnectionSettings _settings;
        private readonly SmartFox _sfs;
        /// <summary>
        /// One handler list per command name. Adding the same handler twice to one command is
        /// skipped, and nothing in this class removes a handler.
        /// </summary>
        private readonly Dictionary<string, List<IResponseHandler>> _handlers = new Dictionary<string, List<IResponseHandler>>();
        /// <summary>
        /// Queue&lt;T&gt; is not thread-safe, so calling AddTask and ExecuteTask from different
        /// threads needs outside locking.
        /// </summary>
        private readonly Queue<Action> _tasks = new Queue<Action>();
        /// <summary>
        /// The login waiting for the connection to open. It is cleared when sent, when the
        /// connection fails or is lost, and by Disconnect.
        /// </summary>
        private IRequest _pendingLogin;
        /// <summary>
        /// True while a Connect is in flight, so repeated Login calls do not start a second one;
        /// OnConnection and OnConnectionLost clear it.
        /// </summary>
        private bool _connecting;
        private bool _connected;
        /// <summary>
        /// Set by an unexpected loss and cleared by the next successful login, which then raises
        /// ReConnectedEvents before LoginSuccessEvents.
        /// </summary>
        private bool _lost;

        // Assigned with "=" by SecurityService, so these are fields. LogoutEvents fires once.
        public Action LoginSuccessEvents;
        public Action<string> LoginErrorEvents;
        public Action LogoutEvents;
        public Action ReConnectedEvents;

        public event ConnectionLost ConnectionLostEvents;

        public event ReconnectiontoNewServer ReconnectiontonewServer;

        public Connection(SmartFoxConnectionSettings settings)
        {
            _settings = settings;
            _sfs = new SmartFox(settings.DebugEnable);
            // The listeners are registered here, before any Connect, so the events of the first
            // connection are not missed.
            _sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            _sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            _sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            _sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            _sfs.AddEventListener(SFSEvent.LOGOUT, OnLogout);
            _sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }

        public bool IsConnected
        {
            get { return _connected; }
        }

        /// <summary>
        /// True from the LOGIN event until a logout, a login error or any connection loss.
        /// </summary>
        public bool IsLogined { get; private set; }

        internal SmartFox SmartFox
        {
            get { return _sfs; }
        }

        #region services
        private OtherService _otherService;
        private SecurityService _securityService;
        private PlayerService _playerService;
        private TerminalService _terminalService;
        private ResearchService _researchService;
        private ProductionService _productionService;
        private WarehouseService _warehouseService;
        private TransitStorageService _transitStorageService;
        private StoreService _storeService;
        private PvPService _pvpService;
        private MissionService _missionService;
        private MissionsViewerService _missionsViewerService;
        private HangarService _hangarService;
        private MaintenanceService _maintenanceService;
        private BriefingService _briefingService;
        private BillingService _billingService;
        private ChatService _chatService;
        private WarbotsService _warbotsService;

        // Created on first use: WarbotsService and HangarService share the hangar.MyWarbots replies.
        public OtherService OtherService { get { return _otherService ?? (_otherService = new OtherService(this)); } }
        public SecurityService SecurityService { get { return _securityService ?? (_securityService = new SecurityService(this)); } }
        public PlayerService PlayerService { get { return _playerService ?? (_playerService = new PlayerService(this)); } }
        public TerminalService TerminalService { get { return _terminalService ?? (_terminalService = new TerminalService(this)); } }
        public ResearchService ResearchService { get { return _researchService ?? (_researchService = new ResearchService(this)); } }
        public ProductionService ProductionService { get { return _productionService ?? (_productionService = new ProductionService(this)); } }
        public WarehouseService WarehouseService { get { return _warehouseService ?? (_warehouseService = new WarehouseService(this)); } }
        public TransitStorageService TransitStorageService { get { return _transitStorageService ?? (_transitStorageService = new TransitStorageService(this)); } }
        public StoreService StoreService { get { return _storeService ?? (_storeService = new StoreService(this)); } }
        public PvPService PvPService { get { return _pvpService ?? (_pvpService = new PvPService(this)); } }
        public MissionService MissionService { get { return _missionService ?? (_missionService = new MissionService(this)); } }
        public MissionsViewerService MissionsViewerService { get { return _missionsViewerService ?? (_missionsViewerService = new MissionsViewerService(this)); } }
        public HangarService HangarService { get { return _hangarService ?? (_hangarService = new HangarService(this)); } }
        public MaintenanceService MaintenanceService { get { return _maintenanceService ?? (_maintenanceService = new MaintenanceService(this)); } }
        public BriefingService BriefingService { get { return _briefingService ?? (_briefingService = new BriefingService(this)); } }
        public BillingService BillingService { get { return _billingService ?? (_billingService = new BillingService(this)); } }
        public ChatService ChatService { get { return _chatService ?? (_chatService = new ChatService(this)); } }
        public WarbotsService WarbotsService { get { return _warbotsService ?? (_warbotsService = new WarbotsService(this)); } }
        #endregion

        public void Login(string user, string password, string zone)
        {
            var request = new LoginRequest(user, password, zone);
            if (_connected)
            {
                _sfs.Send(request);
                return;
            }
            // The login goes out when the CONNECTION event reports success; a newer call replaces it.
            _pendingLogin = request;
            // Example: two Login calls before the connection opens start one Connect, and only the
            // second call's request is sent.
            if (!_connecting)
            {
                _connecting = true;
                Log.Debug("connecting to {0}:{1}", _settings.Host, _settings.Port);
                _sfs.Connect(_settings.Host, _settings.Port);
            }
        }

        public void Login(AuthData auth, string zone)
        {
            // A null or empty email falls back to the login name; what is sent is the password
            // hash, not the password.
            string user = string.IsNullOrEmpty(auth.Email) ? auth.Login : auth.Email;
            Login(user, auth.PasswordHash, zone);
        }

        public void Logout()
        {
            // Without a login no request is sent, and LogoutEvents is not raised.
            if (IsLogined)
            {
                _sfs.Send(new LogoutRequest());
            }
        }

        public void Disconnect()
        {
            // Clearing the pending login first means a connect still in flight finds nothing to
            // send when it succeeds.
            _pendingLogin = null;
            _sfs.Disconnect();
        }

        /// <summary>
        /// Drops the socket as a network failure would, so the loss is reported as unexpected.
        /// </summary>
        public void KillConnection()
        {
            _sfs.KillConnection();
        }

        public void Send(IRequest request)
        {
            // Requests made before the connection opens or after it drops are discarded, not
            // queued; only Login waits for the connection.
            if (!_connected)
            {
                Log.Warn("not connected, request dropped");
                return;
            }
            _sfs.Send(request);
        }

        public void SendEx(string cmd)
        {
            Send(new ExtensionRequest(cmd, new SFSObject()));
        }

        public void SendEx(string cmd, ISFSObject parms)
        {
            Send(new ExtensionRequest(cmd, parms));
        }

        public void AddResponseHandler(string cmd, IResponseHandler handler)
        {
            List<IResponseHandler> list;
            if (!_handlers.TryGetValue(cmd, out list))
            {
                _handlers[cmd] = list = new List<IResponseHandler>();
            }
            // Contains uses the handler's Equals, so registering one instance twice for a command
            // keeps a single entry and it is called once per response.
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void AddResponseHandler(IResponseHandler handler, params string[] cmds)
        {
            foreach (string cmd in cmds)
            {
                AddResponseHandler(cmd, handler);
            }
        }

        public void ProcessEvents()
        {
            _sfs.ProcessEvents();
        }

        public void SendImAliveRequest()
        {
            // Before login or after logout this does nothing.
            if (IsLogined)
            {
                SendEx(ImAliveReq);
            }
        }

        internal void AddTask(Action task)
        {
            _tasks.Enqueue(task);
        }

        /// <summary>
        /// Runs the tasks queued since the last call.
        /// </summary>
        public void ExecuteTask()
        {
            // Counting first limits the run to the tasks present at the start, so a task that
            // enqueues another does not keep the loop going. Example: with 3 tasks queued and the
            // first adding one, this call runs 3 and leaves 1.
            int count = _tasks.Count;
            for (int i = 0; i < count; i++)
            {
                // A task that throws ends the loop, and the tasks behind it stay queued for the
                // next call.
                _tasks.Dequeue()();
            }
        }

        private void OnConnection(BaseEvent evt)
        {
            _connecting = false;
            if ((bool)evt.Params["success"])
            {
                _connected = true;
                IRequest login = _pendingLogin;
                _pendingLogin = null;
                if (login != null)
                {
                    _sfs.Send(login);
                }
                return;
            }
            // The failed login is dropped, so a later Login starts a fresh connect. The error goes
            // to LoginErrorEvents when that is set, otherwise to ConnectionLostEvents with the
            // dialog flag on; with neither set, only the log records it.
            _pendingLogin = null;
            string error = (string)evt.Params["errorMessage"];
            Log.Error("connection to {0}:{1} failed: {2}", _settings.Host, _settings.Port, error);
            if (LoginErrorEvents != null)
            {
                LoginErrorEvents(error);
            }
            else if (ConnectionLostEvents != null)
            {
                ConnectionLostEvents(error, true);
            }
        }

        private void OnConnectionLost(BaseEvent evt)
        {
            // All state is reset, so the next Login connects again from scratch.
            _connected = false;
            _connecting = false;
            _pendingLogin = null;
            IsLogined = false;
            string reason = (string)evt.Params["reason"];
            Log.Info("connection lost: {0}", reason);
            // A Disconnect() of our own is no loss.
            if (reason == "manual")
            {
                return;
            }
            // Marks the next successful login as a reconnection.
            _lost = true;
            if (ConnectionLostEvents != null)
            {
                ConnectionLostEvents(reason, true);
            }
        }

        private void OnLogin(BaseEvent evt)
        {
            IsLogined = true;
            Log.Info("logged in, zone {0}", evt.Params["zone"]);
            if (_lost)
            {
                _lost = false;
                if (ReConnectedEvents != null)
                {
                    ReConnectedEvents();
                }
            }
            if (LoginSuccessEvents != null)
            {
                LoginSuccessEvents();
            }
        }

        private void OnLoginError(BaseEvent evt)
        {
            IsLogined = false;
            string error = (string)evt.Params["errorMessage"];
            Log.Warn("login error: {0}", error);
            if (LoginErrorEvents != null)
            {
                LoginErrorEvents(error);
            }
        }

        private void OnLogout(BaseEvent evt)
        {
            IsLogined = false;
            // Taking and clearing the field before the call means each set of handlers runs at
            // most once. Handlers assigned during the call wait for the next logout.
            Action onLogout = LogoutEvents;
            LogoutEvents = null;
            if (onLogout != null)
            {
                onLogout();
            }
        }

        private void OnExtensionResponse(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            ISFSObject parms = (ISFSObject)evt.Params["params"];
            // This command is checked before the handler table, so handlers registered for it
            // never receive it.
            if (cmd == ReconnectToNewServerResp)
            {
                ReconnectToNewServer(parms);
                return;
            }
            List<IResponseHandler> list;
            if (!_handlers.TryGetValue(cmd, out list))
            {
                // A response with no registered command is logged and dropped.
                Log.Warn("no handler for '{0}'", cmd);
                return;
            }
            // The list is copied so that a handler can add another handler for the same command
            // during dispatch without breaking the loop. The newly added handler first receives
            // the next response.
            foreach (IResponseHandler handler in list.ToArray())
            {
                handler.HandleResponse(cmd, parms);
            }
        }

        private void ReconnectToNewServer(ISFSObject parms)
        {
            // Host and port are each changed only when present. Only
            // Context.DefaultConnectionSettings is written; nothing here disconnects or connects,
            // which is left to handlers of ReconnectiontonewServer.
            if (parms.ContainsKey("host"))
            {
                Context.DefaultConnectionSettings.Host = parms.GetUtfString("host");
            }
            if (parms.ContainsKey("port"))
            {
                Context.DefaultConnectionSettings.Port = parms.GetInt("port");
            }
            if (ReconnectiontonewServer != null)
            {
                ReconnectiontonewServer();
            }
        }
    }
}
