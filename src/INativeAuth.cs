/*
 * Asks a native layer for auth data and reports either the result or an error message through
 * callbacks.
 */
using UnityEngine;

public interface INativeAuth
{
    void GetAuthData(System.Action<AuthData> onAuthDataReady, System.Action<string> onAuthDataError);
    void GetToken(string account, System.Action<AuthData> onAuthDataReady, System.Action<string> onAuthDataError);
}
