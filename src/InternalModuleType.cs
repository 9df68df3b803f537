/// <summary>
/// Тип модуля.
/// </summary>
[System.Xml.Serialization.XmlRoot]
public enum InternalModuleType
{           
    /// <summary>
    /// Щит.
    /// </summary>
    Shield = 0,
};
