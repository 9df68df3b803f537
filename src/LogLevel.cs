/// <summary>
/// Уровень отладки сообщения.
/// </summary>
public enum LogLevel
{
    /// <summary>
    /// Log message levels.
    /// </summary>
    DEBUG,
    INFO
}
