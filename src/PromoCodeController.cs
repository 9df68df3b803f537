/*
 * Promo code dialog that replaces the settings menu while open. The player types a code in three
 * parts and it is sent to the game server. The server's reply decides which message is shown. Init
 * must run before use to wire the buttons.
 */
using UnityEngine;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;

public class PromoCodeController : MonoBehaviour {

    public UIInput Input1;
    public UIInput Input2;
    public UIInput Input3;

    public GameObject CloseBtn;
    public GameObject ActivateButton;

    public GameObject AllSettingWindow;

    public void Init() {
        Input1.text = string.Empty;
        UIEventListener.Get(ActivateButton).onClick = OnClicked;
        UIEventListener.Get(CloseBtn).onClick = (o) => { Hide(); };
    }

    private void OnClicked(GameObject go) {

        // The parts are joined with hyphens and upper-cased before sending, e.g. "ab", "cd", "ef"
        // becomes "AB-CD-EF".
        string code = Input1.text + "-" + Input2.text + "-" + Input3.text;
        Debug.Log("ACTIVATE := " + code);

        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.OtherService.ProcessGiftCode(code.ToUpper(), OnActiveGiftCode);

    }

    private void OnActiveGiftCode(string s) {
        Debug.Log("CODE GIFT := "+s);
        // Any reply other than DONE becomes the suffix of a localization key. Closing that box
        // leaves the dialog open for another try.
        if (s == "DONE") {
            MainPlayerStatsController.UpdateStats();
            MsgBox.ShowInfo(Localization.Localize("PROMOTE_CODE_DONE"), MsgBoxButtons.OK, OnSubmitDone);
        } else {
            MsgBox.ShowInfo(Localization.Localize("PROMOTE_CODE_" + s), MsgBoxButtons.OK, OnSubmitError);
        }
    }

    private void OnSubmitError(bool arg1) {
    }

    private void OnSubmitDone(bool arg1) {
        Hide();
    }

    // Use this for initialization
    void Start(){
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show() {
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);

        // All three parts are cleared on each opening.
        Input1.text = string.Empty;
        Input2.text = string.Empty;
        Input3.text = string.Empty;
    }

    public void Hide() {
        NGUITools.SetActive(AllSettingWindow, true);
        NGUITools.SetActive(gameObject, false);
    }
}
