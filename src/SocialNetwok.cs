/// <summary>
/// Поддерживаемые сети
/// </summary>
public enum SocialNetwok
{
    /// <summary>
    /// Supported social networks.
    /// </summary>
    MyMir,
    Odnoklassniki
}
