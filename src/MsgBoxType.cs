/// <summary>
/// Severity of a message box: information, warning or error.
/// </summary>
public enum MsgBoxType
{
    INFO,
    WARN,
    ERROR,
}
