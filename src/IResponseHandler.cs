/// <summary>
/// Receives a command name with its untyped parameters for handling.
/// </summary>
public interface IResponseHandler
{
    void HandleResponse(string cmd, object parms);
}
