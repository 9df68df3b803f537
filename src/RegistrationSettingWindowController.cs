/*
 * Switches a settings window between the registration tab and the account information tab, and
 * hides it back to the general settings window. Awake wires both tab controllers' exit callbacks
 * to Hide and picks the starting tab: the information tab if an email is stored, otherwise
 * registration. Show, ShowRegistration and Hide swap visibility between this window and
 * AllSettingWindow.
 */
using UnityEngine;

public class RegistrationSettingWindowController: MonoBehaviour
{
    public GameObject RegistrationTab;
    public GameObject InformationTab;

    public GameObject AllSettingWindow;
    public GameObject CancelButton;

    public RegistrationTabController RegistrationTabController;
    public InformationTabController InformationTabController;

    public UISprite RegistrationButtonImage;

	// Use this for initialization
	void Awake ()
	{
	    UIEventListener.Get(RegistrationTab).onClick = OnClickRegistrationTab;
        UIEventListener.Get(CancelButton).onClick = OnClickExitButton;
	    // Cancel or Ok in either tab closes the whole window, and a successful registration
	    // switches to the information tab.
	    RegistrationTabController.OnActionExitButton = OnActionExitButton;
        InformationTabController.OnActionCancelClick = OnActionExitButton;
	    RegistrationTabController.OnActionShowInformation = ShowInformationForRegistration;

        // A non-empty stored email selects the information tab instead of the registration form.
        string email = AccountPrefs.GetLoginEMAIL();
        if (!string.IsNullOrEmpty(email))
        {
            ShowInformation();
            return;
        }
        OnClickRegistrationTab(null);
	}

    private void OnClickRegistrationTab(GameObject go)
    {
        RegistrationTabController.gameObject.SetActive(true);
        InformationTabController.gameObject.SetActive(false);
        RegistrationButtonImage.spriteName = "plashka";
    }


    /// <summary>
    /// Init runs before the buttons are toggled, so the label shows the email that registration has
    /// just saved. Only Ok stays visible, and it closes the window through OnActionCancelClick.
    /// </summary>
    public void ShowInformationForRegistration()
    {
        RegistrationTab.SetActive(false);
        InformationTab.SetActive(true);
        RegistrationTabController.gameObject.SetActive(false);
        InformationTabController.gameObject.SetActive(true);
        InformationTabController.Init();
        InformationTabController.LogoutButton.SetActive(false);
        InformationTabController.CancelButton.SetActive(false);
        InformationTabController.OkButton.SetActive(true);
    }

    /// <summary>
    /// Unlike ShowInformationForRegistration, leaves the Logout, Cancel and Ok buttons as they
    /// already are.
    /// </summary>
    public void ShowInformation()
    {
        RegistrationTab.SetActive(false);
        InformationTab.SetActive(true);
        RegistrationTabController.gameObject.SetActive(false);
        InformationTabController.gameObject.SetActive(true);
        InformationTabController.Init();
    }

	void Start () {
		
	}

    private void OnActionExitButton()
    {
        Hide();
    }

	// Update is called once per frame
	void Update () {
		
	}

    private void OnClickExitButton(GameObject go)
    {
        Hide();
    }

    /// <summary>
    /// Returns to the general settings by showing AllSettingWindow and deactivating this window.
    /// </summary>
    private void Hide()
    {
        NGUITools.SetActive(AllSettingWindow, true);
        NGUITools.SetActive(gameObject, false);
    }

    public void Show()
    {
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);
    }

    public void ShowRegistration()
    {
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);
        OnClickRegistrationTab(null);
    }
}
