using System;

/// <summary>
/// Settings passed from HelpBox.Show to the window; HelpBox.Init reads Message, OnSubmit, Buttons
/// (OK by default) and WindowSize.
/// </summary>
public class HelpBoxValue
{
    public String Title;

    public String PositiveButtonMessage;

    public String NegativeButtonMessage;

    public MsgBoxButtons Buttons = MsgBoxButtons.OK;

    public String Message;

    public Action<bool> OnSubmit;

    public bool ShowTitle = true;

    public HelpBox.EnumWindowSizeHelpBox WindowSize;
}
