/*
 * Prompts for one line of text. Show stores the handler, clears the input and opens the panel;
 * Send passes the typed text to the handler and hides the panel, and Cancel hides it without
 * calling the handler.
 */
using System;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class InputMessagePanel : MonoBehaviour
{
    public UIInput Input;

    public GameObject SendBtn;
    public GameObject CancelBtn;

    private Action<string> _handler = null;

    private void Start()
    {
        UIEventListener.Get(this.SendBtn).onClick = OnSubmit;
        UIEventListener.Get(this.CancelBtn).onClick = OnCancel;
    }

    void OnSubmit (GameObject ignore)
    {

        if (_handler != null)
        {
            this._handler(Input.text);
        }
        this.Hide();
    }

    void OnCancel(GameObject ignore)
    {
        Hide();
    }

    void Hide()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    public void Show(Action<string> handler)
    {
        // Each Show replaces the previous handler, so only the latest caller receives the text.
        this._handler = handler;

        this.Input.text = string.Empty;
        this.Input.defaultText = "Enter message here...";
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

}
