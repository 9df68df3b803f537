/*
 * Boots the client from Awake, with two paths chosen by whether Context.ServiceGO is already set.
 * On the first path it does the full setup. It can take its settings from TinyStart, works out the
 * server host, and stores the connection settings. It makes the Service object persist and
 * attaches the managers to it. It also loads the I18N text assets, picks the language and applies
 * the stored tutorial preference. When ServiceGO is already set, it only reapplies a known
 * ServerUrl to the connection settings. Both paths then choose the next scene: the file-download
 * scene, the Enter login scene, or LoadLevelAfterAuth.
 */
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

namespace Net.Galreto.Warbots
{
    public class Startup : MonoBehaviour
    {
        /// <summary>
        /// Static, so the host chosen on the first run outlives scene reloads and is reapplied by
        /// later Awake calls.
        /// </summary>
        public static string ServerUrl = null;
        public static string ServerUrlNotPrefix = null;

        /// <summary>
        /// The default scene name can be replaced by TinyStart.LevelName. It is loaded directly
        /// when there is no account and no authorisation is required.
        /// </summary>
        public static string LoadLevelAfterAuth = "Bridge";
        /// <summary>
        /// Static copy of GlobalDisplayRatio, set during the full setup; -1 until then.
        /// </summary>
        public static float GDR = -1;

        public SupportLanguage StartingLanguage = SupportLanguage.Auto;
        public TutorialSteps StepToTutorial = TutorialSteps.TUTORIAL_OFF;

        public bool DownloadingFile = false;


        /// <summary>
        /// The "none" value is a sentinel: while Host still holds it after ServerUrl is checked,
        /// the host is derived from StartingHost.
        /// </summary>
        private string Host = "none"; // default prefix
        public int Port = 9933;
        public IPToConnections StartingHost = IPToConnections.dev_warbotsonline_com;
        public bool AuthIsNeeded = true;
        public float GlobalDisplayRatio = -1;
        public GameObject Service;
        public Localization Localization;
        public MovieIntro Intro;

        public static int ServerVersion = 10;

        public void Awake()
        {
            Log.Debug("############### '{0}'", Application.loadedLevelName);
            GameObjectFactory.GameObjectFactory.CommonColorShader = Shader.Find("Mobile/Bumped Diffuse");
            GameObjectFactory.GameObjectFactory.CharacterShader = Shader.Find("Mobile/Bumped Diffuse");

            // The full-setup branch stores the service object in Context.ServiceGO. After that,
            // later Awake calls take this short branch and only push a known ServerUrl into the
            // existing connection settings.
            if (Context.ServiceGO != null)
            {
                Log.Debug("ServiceGO inited");
                if (ServerUrl != null)
                {
                    Host = ServerUrl;
                    Context.DefaultConnectionSettings.Host = Host;
                }
            }
            else
            {
                // The flag is cleared at once, so TinyStart's values replace the inspector values
                // for one startup only.
                if (TinyStart.IsTinyStart)
                {
                    Debug.Log("Tiny start");
                    TinyStart.IsTinyStart = false;
                    Port = TinyStart._Port;
                    StartingHost = TinyStart._StartingHost;
                    StepToTutorial = TinyStart._StepToTutorial;
                    StartingLanguage = TinyStart._SupportLanguage;
                    LoadLevelAfterAuth = TinyStart.LevelName;
                    AuthIsNeeded = TinyStart._AuthIsNeeded;
                    DownloadingFile = TinyStart._DownloadingFile;
                    GlobalDisplayRatio = TinyStart._GlobalDisplayRatio;
                }

                // Unity treats -1 as SleepTimeout.NeverSleep, so the screen does not dim while the
                // game runs.
                Screen.sleepTimeout=(-1);
                Log.Debug("ServiceGO NOT inited");
                Statistic.StartSession();
                PlayerContext.ServerVersion = ServerVersion;
                GDR = GlobalDisplayRatio;
                if (ServerUrl != null)
                {
                    Host = ServerUrl;
                }
                // With no ServerUrl known, the host comes from the StartingHost enum. Both the
                // prefixed and unprefixed forms are stored in the statics for later Awake calls to
                // reuse.
                if (Host == "none")
                {
                    Context.StartingHost = StartingHost;
                    Host = IPToConnection.AddPrefix(StartingHost);
                    ServerUrlNotPrefix = IPToConnection.EnumToString(StartingHost);
                    ServerUrl = Host;
                }
                var connectionSettings = new Server.Connection.SmartFoxConnectionSettings
                {
                    Host = Host,
                    Port = Port,
                    DebugEnable = false
                };
                Log.Debug("connection config. host: {0}. port: {1}", Host, Port);
                Context.DefaultConnectionSettings = connectionSettings;

                GameObject service = Service;
                Debug.Log("create Service := " + service);
                Context.ServiceGO = service;
                Debug.Log("Constext := " + Context.ServiceGO);
                // The service object and every component attached below survive level loads;
                // Context keeps references to it and to several of its components.
                DontDestroyOnLoad(service);

                Context.IsLoadingFile = false;
                Context.DownloadingFile = DownloadingFile;

                // Three of the managers have Init called right after they are added. The rest
                // depend on their own Unity lifecycle callbacks.
                service.AddComponent<AppsFlyerController>();
                service.AddComponent<NewEffectManager.EffectManager>();
                service.AddComponent<NewSoundManager.SoundsManager>().Init();
                service.AddComponent<ActiveManager>().Init();
                service.AddComponent<PvPManager>().Init();
                service.AddComponent<TutorialController>();
                service.AddComponent<AnimationManager.AnimationManager>();
                service.AddComponent<Server.ConnectionManager>();
                service.AddComponent<Net.Galreto.Warbots.Server.DisconnectionManager>();

                service.AddComponent<ShopStoreObject>();
                service.AddComponent<SaveSceneName>();
                service.AddComponent<ChatsManager>();
				service.AddComponent<PlayMarketData>();
                service.AddComponent<IFactory.GameObjectAbstractFactory>();
                service.AddComponent<FormationWarbots>();
                service.AddComponent<PingToServer>();
                service.AddComponent<ManagerNiraVoice>();
                service.AddComponent<WarbotData>();
                service.AddComponent<SaveWarbotAndImpact>();
                service.AddComponent<SendLogFromServer>();
                service.AddComponent<DailyBonusManager>();
                service.AddComponent<MainPanelObject>();
                PlayerContext.CountShowWindow = 0;
                // The lookups come after the AddComponent calls, because the components must exist
                // before Context can reference them.
                Server.ConnectionManager serviceConnection = service.GetComponent<Server.ConnectionManager>();
                Debug.Log("svc := " + serviceConnection);
                Context.ConnectionManager = serviceConnection;
                GameObject goGlobalUtils = new GameObject("_TestObject");
                DontDestroyOnLoad(goGlobalUtils);
                Context.TestObject = goGlobalUtils;
                Server.DisconnectionManager disconnectionManager = service.GetComponent<Server.DisconnectionManager>();
                Context.DisconnectionManager = disconnectionManager;

                // Every asset under Resources/I18N is loaded. Any entry that is not a TextAsset
                // becomes null in the array because of the 'as' cast.
                UnityEngine.Object[] objects = Resources.LoadAll("I18N");
                var arrayOfLocalizationAssets = new TextAsset[objects.Length];
                for (int i = 0; i < objects.Length; i++)
                {
                    TextAsset tmpAsset = objects[i] as TextAsset;
                    arrayOfLocalizationAssets[i] = tmpAsset;
                }
                Localization = global::Localization.instance;
                Localization.languages = arrayOfLocalizationAssets;
                Context.Language = StartingLanguage;
                Context.StartLanguage = StartingLanguage;
                if (StartingLanguage == SupportLanguage.Auto)
                {
                    Log.Info("Stared with language = {0}", StartingLanguage);
                    string supportedLanguage = Application.systemLanguage.ToString();

                    // Belarusian, Russian and Ukrainian system languages map to Russian; every
                    // other language maps to English. For example, a German system gives
                    // "English". Enum.Parse throws if SupportLanguage has no member with that
                    // name.
                    if (supportedLanguage == "Belarusian" || supportedLanguage == "Russian" || supportedLanguage == "Ukrainian")
                        supportedLanguage = "Russian";
                    else
                        supportedLanguage = "English";

                    Context.Language = (SupportLanguage)Enum.Parse(typeof(SupportLanguage), supportedLanguage);

                    Localization.startingLanguage = supportedLanguage;
                    Localization.currentLanguage = supportedLanguage;
                }
                else
                {
                    // An explicit language uses its enum name as the localization key.
                    string supportedLanguage = StartingLanguage.ToString();

                    Localization.startingLanguage = supportedLanguage;
                    Localization.currentLanguage = supportedLanguage;
                }
                Log.Info("Localization inited. StartingLanguage = {0}, CurrentLanguage = {1}", Localization.startingLanguage, Localization.currentLanguage);
                Application.runInBackground = true;

                // Runs last in the setup, so a stored "tutorial disabled" preference overrides
                // StepToTutorial from the inspector or TinyStart.
                SetStateTutorial();
            }
            Debug.Log("Account - " + (PlayerContext.Account == null ? "undefined" : "defined"));
            Log.Debug("account = '{0}', loaded = '{1}', AuthIsNeeded = '{2}', LoadAfterAuth = '{3}'", PlayerContext.Account, Application.loadedLevelName, AuthIsNeeded, LoadLevelAfterAuth);
            // The checks run in priority order: a pending download comes first, then login when
            // authorisation is required. With an account already present, no level is loaded and
            // the current scene stays.
            if (Context.DownloadingFile && !Context.IsLoadingFile)
            {
                Application.LoadLevel("UploadingFile");
                Log.Debug("Loading 'UploadingFile' level");
            }
            else if (PlayerContext.Account == null && AuthIsNeeded)
            {
                Log.Debug("loaded level '{0}' for load after auth", LoadLevelAfterAuth);
                Application.LoadLevel("Enter");
                Log.Debug("Loading 'Enter' level");
            }
            else if (PlayerContext.Account == null && !AuthIsNeeded)
            {
                Application.LoadLevel(LoadLevelAfterAuth);
            }
        }

        /// <summary>
        /// The stored preference can only turn the tutorial off; it never turns it on.
        /// </summary>
        public void SetStateTutorial()
        {
            if (AccountPrefs.GetTutorialDisable())
            {
                StepToTutorial = TutorialSteps.TUTORIAL_OFF;
            }

            Context.StepToTutorial = StepToTutorial;
        }

    }

}
