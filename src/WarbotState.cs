/// <summary>
/// Two states for a warbot: go or wait.
/// </summary>
public enum WarbotState
{
    Go,
    Wait
}
