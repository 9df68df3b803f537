/*
 * Root of the settings scene, which is loaded additively and kept as one static instance. Toggle
 * loads the scene or tears it down. Start of the loaded copy registers itself, initializes the
 * sound, chat and promo panels, and wires each menu button to its sub-window. Static flags tell
 * other code whether settings are shown and ask a freshly loaded copy to open registration at
 * once.
 */
using System.Diagnostics;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;
using Debug = UnityEngine.Debug;


public class SettingsPanelController : MonoBehaviour {

    /// <summary>
    /// Set by Start and cleared by Destroy or OnDestroy; the static Destroy acts on it.
    /// </summary>
    private static SettingsPanelController Instance;
    
    public GameObject Credits;
    public GameObject Registration;
    public GameObject SettingSound;
    public GameObject SettingChat;
    public GameObject GraphicsSetting;

    public GameObject PromoCode;
    public GameObject Exit;
    public GameObject About;
    public GameObject CloseBtn;

    public SettingSoundPanelController SettingSoundPanelController;
    public SettingChatPanelController SettingChatPanelController;
    public PromoCodeController PromoCodeController;
    public GraphicsSettingsWindowController GraphicsSettingsWindowController;
    public RegistrationSettingWindowController RegistrationSettingWindowController;

    public static bool IsShown { get; private set; }
    public static bool IsShowRegistrationWindow { get; private set; }

    public void Start() {

        Instance = this;
        IsShown = true;

        SettingSoundPanelController.Init();
        SettingChatPanelController.Init();
        PromoCodeController.Init();

        

        UIEventListener.Get(CloseBtn).onClick = (o) => Destroy();
        UIEventListener.Get(Registration).onClick = o => { OnRegistration(); };
        UIEventListener.Get(SettingSound).onClick = o => { OnSettingSound(); };
        UIEventListener.Get(SettingChat).onClick = o => { OnSettingChat(); };
        UIEventListener.Get(PromoCode).onClick = (o) => { OnPromoCode(); };
        UIEventListener.Get(Exit).onClick = (o) => { OnExitGame(); };
        UIEventListener.Get(About).onClick = o => { OnAbout(); };
        UIEventListener.Get(GraphicsSetting).onClick = OnClickGraphicsSettings;

        // During the tutorial the promo button is drawn with one sprite for every state and its
        // click is removed.
        if (Context.IsActiveTutorial) {

            PromoCode.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            PromoCode.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
            PromoCode.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";

            UIEventListener.Get(PromoCode).onClick = null;
        }

        // Set by ShowRegistrationWindow before the scene loads, so the new copy opens registration
        // and then clears the flag.
        if (IsShowRegistrationWindow) {
            RegistrationSettingWindowController.ShowRegistration();
            IsShowRegistrationWindow = false;
        }

    }

    // A level load destroys this copy without Destroy, so the next Toggle opens again.
    private void OnDestroy() {
        if (Instance == this) {
            Instance = null;
            IsShown = false;
        }
    }

    private void OnRegistration() {
        RegistrationSettingWindowController.Show();
    }

    private void OnClickGraphicsSettings(GameObject go) {
        GraphicsSettingsWindowController.Show();
    }

    private void OnAbout() {
        Credits.GetComponent<CreditsController>().Show();
    }

    private void OnExitGame() {
        // Each ProcessThread object is disposed, then the current process is killed, ending the
        // game at once.
        ProcessThreadCollection threads = Process.GetCurrentProcess().Threads;
        foreach (ProcessThread thread in threads) {
            thread.Dispose();
        }
        Process.GetCurrentProcess().Kill();
    }

    private void OnPromoCode() {
        PromoCodeController.Show();
    }

    private void OnSettingChat() {
        SettingChatPanelController.Show();
    }
    private void OnSettingSound() {
        SettingSoundPanelController.Show();
    }

    private void OnNewGame() {
    }

    private void OnActionError(string s) {
        Debug.LogError("Error := " + s);
    }

    private void OnActionDone() {
        Debug.LogError("OK");
    }

    private void OnResetAccount(bool deleteAccount) {
        // Only a confirmed answer acts: the server is asked to remove the account, then the
        // connection-lost events are raised with "Reconnection".
        if (!deleteAccount) return;

        var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.OtherService.GetRemoveMyAccount();

        Context.ConnectionManager.ConnectionLostEvents("Reconnection", false);
    }

    public static void Toggle() {
        Debug.Log("Show Setting");
        // IsShown flips before the loaded scene's Start runs. A second Toggle in that gap goes to
        // Destroy while Instance is still null, which only tells the HUD to hide settings.
        if (!IsShown) {
            Application.LoadLevelAdditive("Settings");
            IsShown = true;
        } else {
            IsShown = false;
            Destroy();
        }
    }

    public static void ShowRegistrationWindow() {
        Debug.Log("Show registartion window!");
        if (!IsShowRegistrationWindow) {
            // IsShown is left alone here; the loaded copy's Start sets it.
            Application.LoadLevelAdditive("Settings");
            IsShowRegistrationWindow = true;
        }
    }

    /// <summary>
    /// The one-argument call below resolves to Unity's Object.Destroy, not this parameterless
    /// method. The HUD and battle GUI are told to hide settings even when no instance exists.
    /// </summary>
    private static void Destroy() {
        if (Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController != null)
            Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController.HideSettings();
        if (BattleGuiController.Instance != null) {
            BattleGuiController.Instance.HideSettings();
        }

        if (Instance != null) {
            Destroy(Instance.gameObject);
            Instance = null;
            IsShown = false;
        }
    }
}
