/*
 * Manages a fixed set of named child error panels, each holding a label. Clear empties and hides
 * every panel. Each Show method adds a localized message to one panel and makes it visible, so
 * several messages can pile up in a panel until the next Clear.
 */
using UnityEngine;

public class ErrorsController : MonoBehaviour {
    /// <summary>
    /// Names of child objects looked up directly under this transform. If one is missing, FindChild
    /// throws.
    /// </summary>
    private readonly string[] ERRS = new string[] {
        "LoginError",
        "NicknameError",
        "EmailError",
        "PasswordError",
        "CountryError",
        "BirthDateError"
    };

	public void Start () {
        Clear();
	}

    public void Clear() {
        foreach (var err in ERRS) {
            Clear(FindChild(err));
        }    
    }

    public void ShowLoginError(string err) {
        ShowError("LoginError", err);
    }

    public void ShowNicknameError(string err) {
        ShowError("NicknameError", err);
    }

    public void ShowEmailError(string err) {
        ShowError("EmailError", err);
    }

    public void ShowPasswordError(string err) {
        ShowError("PasswordError", err);
    }

    public void ShowCountryError(string err) {
        ShowError("CountryError", err);
    }

    public void ShowBirthDateError(string err) {
        ShowError("BirthDateError", err);
    }

    private void ShowError(string goName, string err) {
        ShowError(FindChild(goName), err);
    }

    private GameObject FindChild(string name) {
        return transform.FindChild(name).gameObject;
    }

    private void Clear(GameObject err) {
        // Inactive children are included because Clear hides the panels, and a later ShowError
        // must still find the label.
        var lbl = err.GetComponentsInChildren<UILabel>(true)[0];
        lbl.text = string.Empty;
        NGUITools.SetActive(err, false);
    }

    private void ShowError(GameObject err, string errText) {
        var lbl = err.GetComponentsInChildren<UILabel>(true)[0];
        // Every message after the first starts on a new line.
        if (!string.IsNullOrEmpty(lbl.text)) lbl.text += "\r\n";
        lbl.text += Localization.Localize(errText);
        NGUITools.SetActive(err, true);
    }

}
