/*
 * Shows a help window from its own scene. Show stores the settings in the static Value and loads
 * the "HelpBox" scene additively. Start on the new instance reads Value, and Init fills in the
 * text, picks the visible buttons, sizes the window and wires up the click handlers. The positive,
 * negative and exit buttons pass true or false to the stored callback and then destroy the window,
 * restoring the main panel's GUI if it is present. Value is not cleared after use, so an instance
 * started without a new Show reuses the last settings.
 */
using System;
using UnityEngine;

public class HelpBox : MonoBehaviour
{
    /// <summary>
    /// SMALL gives a compact window with no scrollbar. BIG and HELP_BOX share the large layout, and
    /// HELP_BOX also shows the support button.
    /// </summary>
    public enum EnumWindowSizeHelpBox
    {
        BIG,
        SMALL,
        HELP_BOX,
    }

    /// <summary>
    /// Passes settings from the static Show to the instance the loaded scene creates. It holds only
    /// one value, so two Show calls before either scene starts leave both windows showing the
    /// second call's settings.
    /// </summary>
    private static HelpBoxValue Value;
    public GameObject PositiveBtn;
    public GameObject NegativeBtn;
    public GameObject ExitBtn;
    public GameObject Background;
    public GameObject UIPanel;
    public GameObject ScrollBar;
    public GameObject TitleObj;
    public GameObject MaskFull;
    public UILabel Title;
    public UILabel Message;
    /// <summary>
    /// Copied from Value in Init; when it is null, the buttons just close the window.
    /// </summary>
    private Action<bool> _onSubmit;
    public UITable table;

    public GameObject VKButton;
    public GameObject FBButton;
    public GameObject TwiterButton;

    //support
    public GameObject SupportButton;

    void Start()
    {
        if (Value != null)
        {
            Init(Value);
        }
        else
        {
            // Fallback when the scene starts without Show: a long placeholder text with a single
            // OK button in the BIG layout. It is also stored in Value, so later instances pick it
            // up.
            Value = new HelpBoxValue();
            Value.OnSubmit = null;
            Value.Message = "вар боты это клева. вар боты это клева вар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клевавар боты это клева. вар боты это клева";
            Value.Buttons = MsgBoxButtons.OK;
            Value.WindowSize = EnumWindowSizeHelpBox.BIG;

            Init(Value);
        }
    }

    /// <summary>
    /// Shows or hides all three social buttons together and sends their clicks to
    /// OnClickSocialButton; the handlers are attached even when the buttons are hidden.
    /// </summary>
    private void ShowSocialButton(bool show)
    {
        VKButton.SetActive(show);
        FBButton.SetActive(show);
        TwiterButton.SetActive(show);
        UIEventListener.Get(VKButton).onClick = OnClickSocialButton;
        UIEventListener.Get(FBButton).onClick = OnClickSocialButton;
        UIEventListener.Get(TwiterButton).onClick = OnClickSocialButton;
    }

    private void Init(HelpBoxValue helpBoxValue)
    {
        // Kept for the button handlers, which call it when the window closes.
        _onSubmit = helpBoxValue.OnSubmit;

        //показуем текст
        Message.text = helpBoxValue.Message;
        //показуем заголовок
        Title.text = Localization.Localize("HELP");

        //Для корректного позиционирования кнопок если у них разный размер
        table.repositionNow = true;
        table.Reposition();

        //кнопки
        switch (helpBoxValue.Buttons)
        {
            // OK shows only the positive button, CANCEL only the negative one, and OK_CANCEL both.
            // Any other value leaves both buttons as the scene has them.
            case MsgBoxButtons.OK:
                InitButton(PositiveBtn, "OK");
                NGUITools.SetActiveSelf(PositiveBtn, true);
                NGUITools.SetActiveSelf(NegativeBtn, false);
                break;
            case MsgBoxButtons.OK_CANCEL:
                InitButton(PositiveBtn,"OK");
                InitButton(NegativeBtn, "CANCEL");
                NGUITools.SetActiveSelf(PositiveBtn, true);
                NGUITools.SetActiveSelf(NegativeBtn, true);
                break;
            case MsgBoxButtons.CANCEL:
                InitButton(NegativeBtn, "CANCEL");
                NGUITools.SetActiveSelf(PositiveBtn, false);
                NGUITools.SetActiveSelf(NegativeBtn, true);
                break;
        }

        switch (helpBoxValue.WindowSize)
        {
            // The message line width of 435 equals the clip range's width, so wrapped text fits
            // the clipped area; the background is 650 by 250 and no scrollbar is shown.
            case EnumWindowSizeHelpBox.SMALL:
                Background.GetComponent<UISprite>().transform.localScale = new Vector3(650, 250, 1);
                UIPanel.GetComponent<UIPanel>().clipRange = new Vector4(214, -105, 435, 210);
                UIPanel.transform.localPosition = new Vector3(18, 6, 0);

                Message.lineWidth = 435;
                NGUITools.SetActive(ScrollBar, false);
                break;
            // The large layout uses an 800 by 500 background and a 590-wide clip area and text
            // width, with the scrollbar turned on for long text.
            case EnumWindowSizeHelpBox.BIG:
            case EnumWindowSizeHelpBox.HELP_BOX:
                Background.GetComponent<UISprite>().transform.localScale = new Vector3(800, 500, 1);
                UIPanel.GetComponent<UIPanel>().clipRange = new Vector4(295, -231, 590, 462);
                UIPanel.transform.localPosition = new Vector3(18, 6, 0);

                Message.lineWidth = 590;
                NGUITools.SetActive(ScrollBar, true);
                break;
        }

        // SupportButton is only ever turned on here and never hidden in Init; its click handler
        // below is attached for every window size.
        if (helpBoxValue.WindowSize == EnumWindowSizeHelpBox.HELP_BOX)
        {
            SupportButton.SetActive(true);
        }

        //события
        UIEventListener.Get(PositiveBtn).onClick = OnPositive;
        UIEventListener.Get(NegativeBtn).onClick = OnNegative;
        // The exit button reports false, the same as the negative button.
        UIEventListener.Get(ExitBtn).onClick = Exit;
        //support
        UIEventListener.Get(SupportButton).onClick = OnSupportButton;

        //Для корректного позиционирования кнопок если у них разный размер
        table.repositionNow = true;
        table.Reposition();
    }

    void OnSupportButton(GameObject go)
    {
        Application.OpenURL("http://game.example/forum/");//помощь
    }

    /// <summary>
    /// Chooses the page by comparing the clicked object with each social button; a click from any
    /// other object does nothing.
    /// </summary>
    void OnClickSocialButton(GameObject go)
    {
        if (go == VKButton)
        {
            Application.OpenURL("http://vk.com/club00000000");
        }
        else if (go == FBButton)
        {
            Application.OpenURL("https://www.facebook.com/ExampleStudio");
        }
        else if (go == TwiterButton)
        {
            Application.OpenURL("https://twitter.com/ExampleStudio");
        }
    }

    /// <summary>
    /// Takes the first UILocalize among the button's children, inactive ones included; a button
    /// with none throws IndexOutOfRangeException at [0].
    /// </summary>
    private void InitButton(GameObject btn, String locKey)
    {
        UILocalize loc = btn.GetComponentsInChildren<UILocalize>(true)[0];
        loc.key = locKey;
        loc.Localize();
    }

    /// <summary>
    /// Overload that wraps its arguments in a HelpBoxValue; the window size defaults to BIG.
    /// </summary>
    public static void Show(string message, MsgBoxButtons buttons, Action<bool> onSubmit, EnumWindowSizeHelpBox windowSize = EnumWindowSizeHelpBox.BIG)
    {
        Show(new HelpBoxValue()
        {
            Message = message,
            OnSubmit = onSubmit,
            Buttons = buttons,
            WindowSize = windowSize
        });
    }

    /// <summary>
    /// The window appears only after the additive load finishes and its Start runs, so the caller
    /// gets the answer later through OnSubmit, not from this call.
    /// </summary>
    public static void Show(HelpBoxValue value)
    {
        Value = value;
        Application.LoadLevelAdditive("HelpBox");
    }

    /// <summary>
    /// Calls HideAllElementGUI(false) only when the service object, its MainPanelObject and that
    /// panel's stats controller all exist. This overload takes no arguments, so Destroy(gameObject)
    /// inside it calls Unity's Object.Destroy rather than itself.
    /// </summary>
    private void Destroy()
    {
        if(Net.Galreto.Warbots.Context.ServiceGO != null && Net.Galreto.Warbots.Context.ServiceGO.GetComponent<MainPanelObject>() != null &&
            Net.Galreto.Warbots.Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController != null)
        {
            Net.Galreto.Warbots.Context.ServiceGO.GetComponent<MainPanelObject>().MainPlayerStatsController.HideAllElementGUI(false);
        }
        Destroy(gameObject);
    }

    private void Exit(GameObject go)
    {
        if (_onSubmit != null) _onSubmit(false);
        Destroy();
    }

    private void OnPositive(GameObject go)
    {
        // The callback runs before Destroy, while the window still exists.
        if (_onSubmit != null)
        {
            _onSubmit(true);
        }
        Destroy();
    }

    private void OnNegative(GameObject go)
    {
        if (_onSubmit != null) _onSubmit(false);
        Destroy();
    }
}
