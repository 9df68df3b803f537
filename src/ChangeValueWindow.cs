/*
 * Generic prompt that shows an old value, takes a new one and hands the typed text to the caller's
 * submit action; Config sets the texts and callbacks before use.
 */
using System;
using UnityEngine;

// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming
public class ChangeValueWindow : MonoBehaviour {
    public UILabel Title;
    public UILabel OldValue;
    public UIInput NewValue;
    public UIButton OkButton;
    public UIButton CancelButton;

    private Action<string> _onSubmitAction;
    private Action _onCancelAction;

    public void Start() {
        OkButton.GetComponent<OnClickHandler>().OnClickHandlers = OnOkClick;
        CancelButton.GetComponent<OnClickHandler>().OnClickHandlers = OnCancelClick;
    }

    public void Config(string title, string oldValue, Action<string> onSubmitAction, Action onCancelAction) {
        Title.text = title;
        OldValue.text = oldValue;
        NewValue.text = null;
        _onSubmitAction = onSubmitAction;
        _onCancelAction = onCancelAction;
    }

    /// <summary>
    /// OK never hides the window; only Cancel does, after its callback runs. With a null submit
    /// action OK does nothing.
    /// </summary>
    private void OnOkClick() {
        var newValue = NewValue.text;
        if (_onSubmitAction != null) {
            _onSubmitAction(newValue);
        }
    }

    private void OnCancelClick() {
        if (_onCancelAction != null) {
            _onCancelAction();
        }
        NGUITools.SetActive(gameObject, false);
    }
}
