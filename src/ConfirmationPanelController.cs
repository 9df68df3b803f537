/*
 * Shows a yes/no dialog with a title and description and reports the answer through the callback
 * given to Show. Accept passes true, Cancel and Close pass false, and each then hides the panel.
 */
using System;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class ConfirmationPanelController : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;

    public GameObject Accept;
    public GameObject Cancel;
    public GameObject Close;

    private Action<bool> _onConfirmation;

    public void Show (string title, string descr, Action<bool> OnConfirmation)
    {
        Log.Debug("Show");
        this._onConfirmation = OnConfirmation;
        this.Title.text = title;
        this.Description.text = descr;
        // Assigning onClick replaces any earlier handler, so repeated Show calls do not stack
        // duplicate click handlers.
        UIEventListener.Get (this.Accept).onClick = delegate (GameObject go) {
            OnConfirmClick();
        };
        UIEventListener.Get (this.Cancel).onClick = delegate (GameObject go) {
            OnCancelClick();
        };
        UIEventListener.Get (this.Close).onClick = delegate (GameObject go) {
            OnCloseClick();
        };
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void OnConfirmClick ()
    {
        // A null callback is allowed; the panel still hides.
        if (_onConfirmation != null)
        {
            // The callback runs before Hide, so if it calls Show again, the panel is hidden
            // straight afterwards.
            _onConfirmation(true);
        }
        this.Hide();
    }

    public void OnCancelClick ()
    {
        if (_onConfirmation != null)
        {
            _onConfirmation(false);
        }
        this.Hide();
    }

    public void OnCloseClick ()
    {
        if (_onConfirmation != null)
        {
            _onConfirmation(false);
        }
        this.Hide();
    }

    public void Hide ()
    {
        Log.Debug("Hide");
        NGUITools.SetActiveSelf(this.gameObject, false);
    }
}
