/*
 * Opens the account personalization window. When the button is clicked, it asks the game
 * connection's SecurityService for the current account. When the account arrives, it is passed
 * together with the service to PersonalizeWindow, and the window is shown.
 */
using System;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;

public class MainPersonalizeController : MonoBehaviour {
    private SecurityService _secSvc;
    private WarbotAccountDTO _account;

    public UIButton PersonalizeButton;
    public PersonalizeWindow PersonalizeWindow;
    public ChangeValueWindow ChangeValueWindow;
    public ChangeLoginWindow ChangeLoginWindow;

    /// <summary>
    /// All windows are required and start hidden. The security service is fetched only here, so
    /// Personalize must not run before Start.
    /// </summary>
    private void Start () {
        if (PersonalizeButton == null) throw new Exception("Personalize button not defined!");
        PersonalizeButton.GetComponent<OnClickHandler>().OnClickHandlers = Personalize;

        if (PersonalizeWindow == null) throw new Exception("PersonalizeWindow not defined!");
        if (ChangeValueWindow == null) throw new Exception("ChangeValueWindow not defined!");
        if (ChangeLoginWindow == null) throw new Exception("ChangeLoginWindow not defined!");

        NGUITools.SetActive(PersonalizeWindow.gameObject, false);
        NGUITools.SetActive(ChangeValueWindow.gameObject, false);
        NGUITools.SetActive(ChangeLoginWindow.gameObject, false);

        _secSvc = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game).SecurityService;
    }
    
    private void Personalize() {
        Log.Debug("Personalize!");
        // The request is asynchronous; the window is shown only from the callback.
        _secSvc.GetMyAccountInfo(ShowEditAccountInfoDialog);
    }

    private void ShowEditAccountInfoDialog(WarbotAccountDTO account) {
        Log.Debug("Show personalize dialog");
        _account = account;
        Log.Debug("account. login = '{0}', nick = '{1}'", 
            _account.Login, 
            _account.NickName);

        PersonalizeWindow.Init(_account, _secSvc);

        NGUITools.SetActive(PersonalizeWindow.gameObject, true);
    }

}
