/*
 * Runs the post-connection startup sequence as a chain of server requests, with each callback
 * starting the next step and advancing the shared progress bar. The steps are: server info and
 * version checks, cancelling an interrupted mission, static properties, six server-side variables
 * in a fixed order, completed missions, the store, and finally the scene load. A version mismatch
 * stops the chain with an error box whose OK opens the store page and quits. Later steps reach the
 * game's services through components on Context.ServiceGO.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Information;
using UnityEngine;

public class PreloadingController : MonoBehaviour {
    public LoadingProgressBarController loadingProgressBarController;

    private Net.Galreto.Warbots.Server.Connection.Connection connection;

	// Use this for initialization
	void Start () {
        // The game connection is fetched first because GetServerInfo sends its request through it.
        connection = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

        GetServerInfo();

        Context.IsHighTexture = AccountPrefs.GetGraphicsSetting() == 1;
        Context.IsOptimization = AccountPrefs.GetoptimizationGraphics() == 1;
	}

    private void GetServerInfo() {
        loadingProgressBarController.SetProcent(float.Epsilon);
        loadingProgressBarController.SetText(Localization.Localize("UPLOADING_INFORMATION_SEVER_TIME_AND_VERSION"));

        connection.OtherService.GetServerInfo(ServerInfo);

        // The daily bonus request is made only when the service object exists, and it is sent
        // without waiting for the server info reply.
        if (Context.ServiceGO != null) {
            Context.ServiceGO.GetComponent<DailyBonusManager>().WhereMyDailyBonus();
        }
    }

    private void ServerInfo(bool isproduction, long now, int versionServer, bool isDeveloper) {        
        Debug.Log("version Server := " + versionServer);
        // Because the ifs are nested, the match check below is skipped whenever the server reports
        // 10 or 11. Any other value must equal PlayerContext.ServerVersion.
        if(versionServer != 10 && versionServer != 11) // for test clients
        if (PlayerContext.ServerVersion != versionServer) {
            MsgBox.ShowError(string.Format("{0} {1:D5} {2} {3:D5}",
                Localization.Localize("auth_controller_message_client_version_1"),
                versionServer,
                Localization.Localize("auth_controller_message_client_version_2"),
                PlayerContext.ServerVersion), MsgBoxButtons.OK, ServerVersionIsNotOK);
            return;
        }

        string versionClientString = BundleVersionXML.GetVersion();
        // TryParse leaves 0 on failure, so a non-numeric bundle version fails the next check
        // whenever the required version is positive.
        int versionClientInt = -1;
        if (!int.TryParse(versionClientString, out versionClientInt)) {
            Debug.LogError("DEV : КОД ВЕРСИИ ДОЛЖЕН БЫТЬ ЦЕЛЫМ ПОЛОЖИТЕЛЬНЫМ, БЕЗ КАКИХ ЛИБО СТРОКОВЫХ ПЕРЕМЕННЫХ!");
        }
        // For example, bundle version 120 with a required 121 shows the required version first,
        // then the installed one, as 00121 and 00120.
        if (versionClientInt < PlayerContext.VersionClient) {
            MsgBox.ShowError(string.Format("{0} {1:D5} {2} {3:D5}",
                Localization.Localize("auth_controller_message_client_version_1"),
                PlayerContext.VersionClient,
                Localization.Localize("auth_controller_message_client_version_2"),
                versionClientInt), MsgBoxButtons.OK, ServerVersionIsNotOK);
            return;
        }

        // Stores the local clock minus the server time: local 1000 and server 990 give 10, and a
        // positive value means the device is ahead.
        PlayerContext.ServerTime = DateTimeExt.ToUnixTime(DateTime.UtcNow) - now;
        Debug.Log("SERVER TIME := " + PlayerContext.ServerTime);        
        
        PlayerContext.IsProductionServer = isproduction;
        Debug.Log("PRODUCTION SERVER := " + PlayerContext.IsProductionServer);
        PlayerContext.IsDeveloper = isDeveloper;

        GetCancelMission();
    }

    /// <summary>
    /// isOK is ignored. On Android or iPhone the store page opens, then the application quits on
    /// every platform.
    /// </summary>
    private void ServerVersionIsNotOK(bool isOK)
    {
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
        } else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/ru/app/idYOUR_APP_ID?mt=8");
        }
        Application.Quit();
    }

    private void GetCancelMission() {
        loadingProgressBarController.SetProcent(.15f);
        loadingProgressBarController.SetText(Localization.Localize("UPLOADING_INFORMATION_CANCEL_MISSION"));
        DisconnectionMission.CancelMission(CancelMissionComplete);
    }

    private void CancelMissionComplete() {
        GetStaticProperties();
    }

	/// <summary>
	/// Получить статические настройки с сервера
	/// </summary>
    private void GetStaticProperties() {
        loadingProgressBarController.SetProcent(.3f);
        loadingProgressBarController.SetText(Localization.Localize("UPLOADING_INFORMATION_LOADING_STATICINFORMATION"));
        connection.HangarService.GetStaticProperties(OnCompleteLoadingStaticProperties);
    }

    /// <summary>
    /// Starts the variable chain; GetVarible requests each next key when a value arrives.
    /// </summary>
    private void OnCompleteLoadingStaticProperties() {
        // получаем переменную о состоянии туториала
        LoadingVaribleFromServer(.45f, "TUTORIAL_KEY");
    }

    #region ПОЛУЧЕНИЕ ПЕРЕМЕННЫХ ИЗ СЕРВЕРА

    /// <summary>
    /// загрузка переменной с сервера
    /// </summary>
    /// <param name="percent">Процент загрузки</param>
    /// <param name="KEY">Наименование переменной</param>
    private void LoadingVaribleFromServer(float percent, string KEY) {
        loadingProgressBarController.SetProcent(percent);
        // KEY is also the suffix of the caption's localization key; for example, TUTORIAL_KEY
        // shows UPLOADING_INFORMATION_TUTORIAL_KEY.
        loadingProgressBarController.SetText(Localization.Localize("UPLOADING_INFORMATION_" + KEY));
        connection.OtherService.GetVariable(KEY, GetVarible);
    }

    /// <summary>
    /// Dispatches on the returned name: each value goes to its service component, and the next key
    /// is requested with the bar 0.05 higher. The order is TUTORIAL_KEY,
    /// TUTORIAL_NAME_SECOND_WARBOT, TUTORIAL_STATE, SAVE_WARBOT_AND_IMPACT, SAVE_WARBOT_FORMATION,
    /// SAVE_SELECT_CHAT_ROOM. An unmatched name requests nothing, so the chain stops there.
    /// </summary>
    private void GetVarible(string varible, string value) {
        if (varible == "TUTORIAL_KEY") {
            Context.ServiceGO.GetComponent<TutorialController>().SetFullKey(value);
            LoadingVaribleFromServer(.5f, "TUTORIAL_NAME_SECOND_WARBOT");
        } else if (varible == "TUTORIAL_NAME_SECOND_WARBOT") {
            Context.ServiceGO.GetComponent<TutorialController>().SetNameSecondWarbot(value);
            LoadingVaribleFromServer(.55f, "TUTORIAL_STATE");
        } else if (varible == "TUTORIAL_STATE") {
            // The value is read as an integer tutorial state; Convert.ToInt32 gives 0 for null and
            // throws for non-numeric text.
            Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey((TutorialController.eTutorial)Convert.ToInt32(value));
            LoadingVaribleFromServer(.6f, "SAVE_WARBOT_AND_IMPACT");
        } else if (varible == "SAVE_WARBOT_AND_IMPACT") {
            Context.ServiceGO.GetComponent<SaveWarbotAndImpact>().AddInformationInServer(value);
            LoadingVaribleFromServer(.65f, "SAVE_WARBOT_FORMATION");
        } else if (varible == "SAVE_WARBOT_FORMATION") {
            if (Context.ServiceGO != null && Context.ServiceGO.GetComponent<FormationWarbots>() != null) {
                Context.ServiceGO.GetComponent<FormationWarbots>().Init(value);
            }
            LoadingVaribleFromServer(.7f, "SAVE_SELECT_CHAT_ROOM");
        } else if (varible == "SAVE_SELECT_CHAT_ROOM") {
            // A missing value selects the room named *.
            if (value == null) {
                value = "*";
            }
            Context.ServiceGO.GetComponent<ChatsManager>().CurrentRoomSelect = value;
            Context.ServiceGO.GetComponent<ChatsManager>().Reconection();
            // The last variable ends the chain by asking for completed missions instead of another
            // key.
            connection.TerminalService.GetCompletedMissions(OnCompletedMissions);
        }
    }

	/// <summary>
	/// Результат запроса получения выполненных миссий
	/// </summary>
	/// <param name="missions">Массив выполненных заданий</param>
    private void OnCompletedMissions(List<string> missions) {
        int findTutorial1 = missions.FindIndex(go => go == "TUTORIAL_MISSION_1");
        int findTutorial2 = missions.FindIndex(go => go == "TUTORIAL_MISSION_2");
        int findTutorial3 = missions.FindIndex(go => go == "TUTORIAL_MISSION_3");
        int findTutorial4 = missions.FindIndex(go => go == "TUTORIAL_MISSION_4");

        Debug.Log("Find tutorial 1 := " + findTutorial1);
        Debug.Log("Find tutorial 2 := " + findTutorial2);
        Debug.Log("Find tutorial 3 := " + findTutorial3);
        Debug.Log("Find tutorial 4 := " + findTutorial4);

        // Advances only from a GOTO_MISSION_n state whose mission n is in the list, moving it to
        // BRIDGE_n+1. GOTO_MISSION_1 without mission 1 becomes BRIDGE_1, and any other state is
        // left as is. For example, GOTO_MISSION_3 with TUTORIAL_MISSION_3 completed becomes
        // BRIDGE_4.
        if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_4 && findTutorial4 != -1) {
            Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_5;
        } else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_3 && findTutorial3 != -1) {
            Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_4;
        } else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_2 && findTutorial2 != -1) {
            Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_3;
        } else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_1 && findTutorial1 != -1) {
            Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_2;
        } else if (Context.CurrentTutorial == TutorialController.eTutorial.GOTO_MISSION_1 && findTutorial1 == -1) {
            Context.CurrentTutorial = TutorialController.eTutorial.BRIDGE_1;
        }

        Context.ServiceGO.GetComponent<TutorialController>().StartTutorial();
        LoadingStore();
    }

    private void LoadingStore() {
        if (Context.ServiceGO.GetComponent<ShopStoreObject>() != null) {
            // The callback is set before the load starts so that completion leads on to
            // AndLoading. Without the component, the store step is skipped.
            Context.ServiceGO.GetComponent<ShopStoreObject>().onLoadingStoreCompleted = OnLoadingStoreCompleted;
            Context.ServiceGO.GetComponent<ShopStoreObject>().LoadingStore();
        } else {
            Debug.LogError("ShopStroreObject := NULL");
            AndLoading();
        }
    }

    private void OnLoadingStoreCompleted() {
        if (Context.ServiceGO.GetComponent<ShopStoreObject>() != null) {
            // Clearing the callback keeps a later store load from running AndLoading again.
            Context.ServiceGO.GetComponent<ShopStoreObject>().onLoadingStoreCompleted = null;
        }
        AndLoading();
    }

    private void AndLoading() {
        if (Context.ServiceGO.GetComponent<PlayMarketData>() != null) {
            Context.ServiceGO.GetComponent<PlayMarketData>().InitPlayMarket();
        }

        Context.ServiceGO.GetComponent<PvPManager>().Reset();

        // The scene defaults to the after-auth level. While reconnecting, it is the scene
        // DisconnectionManager recorded, with Battle replaced by Bridge. An account that is not
        // yet awaked overrides both with CreateCharacter, and the state is set to Connect before
        // loading.
        string loadLevel = Startup.LoadLevelAfterAuth;
        if (Context.DisconnectionManager.State == Net.Galreto.Warbots.Server.DisconnectionManager.stateProgress.Connecting) {
            loadLevel = Context.DisconnectionManager.NameSceneLoading;
            if (loadLevel == "Battle") {
                loadLevel = "Bridge";
            }
        }
        Context.DisconnectionManager.State = Net.Galreto.Warbots.Server.DisconnectionManager.stateProgress.Connect;
        if (PlayerContext.Account != null && !PlayerContext.Account.Awaked) {
            loadLevel = "CreateCharacter";
        }
        Application.LoadLevelAsync(loadLevel);
    }

    #endregion

	// Update is called once per frame
	void Update () {
	}
}
