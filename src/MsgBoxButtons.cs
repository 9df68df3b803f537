/// <summary>
/// Button layouts a message box can offer, from a single OK to custom.
/// </summary>
public enum MsgBoxButtons
{
    OK,
    CANCEL,
    OK_CANCEL,
    ACCEPT_CANCEL,
    YES_NO,
    CUSTOM
}
