using UnityEngine;
/// <summary>
/// Список возможных языков.
/// </summary>
public enum SupportLanguage
{
    /// <summary>
    /// По умолчанию.
    /// </summary>
    Auto,

    /// <summary>
    /// Английский.
    /// </summary>
    English,

    /// <summary>
    /// Русский.
    /// </summary>
    Russian,
}
