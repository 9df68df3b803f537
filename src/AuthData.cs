/// <summary>
/// Credentials for a login in zone "WarBots", filled from AccountPrefs (saved e-mail or login and
/// password hash). Connection.Login sends Email when it is set, otherwise Login, with PasswordHash
/// as the password.
/// </summary>
public class AuthData
{
    public string Login;

    public string Email;

    public string PasswordHash;
}
