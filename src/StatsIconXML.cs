using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Icon names and descriptions of module stats (data classes in XMLClasses.cs).
/// </summary>
public class StatsIconXML
{
    public const string INFORMATION_FILE = "Game/Information/StatsIconXML";

    private static StatsIconDescriptionsXml mXml;

    public static void Init(bool isReloaded)
    {
        if (mXml == null || isReloaded)
        {
            TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
            XmlSerializer deserializer = new XmlSerializer(typeof(StatsIconDescriptionsXml));
            mXml = deserializer.Deserialize(reader) as StatsIconDescriptionsXml;
            reader.Close();
        }
    }

    /// <summary>
    /// The icon of the stat, or null when the stat has no entry.
    /// </summary>
    public static string GetNameIcon(DetailDialogController.enumModuleStats enumModule)
    {
        Init(false);
        StatIconDescriptionXml stat = mXml.GetModule(enumModule);
        return stat == null ? null : stat.icon;
    }

    /// <summary>
    /// The description of the stat in the current language, or null when the stat has no entry.
    /// </summary>
    public static string GetDescription(DetailDialogController.enumModuleStats enumModule)
    {
        Init(false);
        StatIconDescriptionXml stat = mXml.GetModule(enumModule);
        return stat == null ? null : stat.ToDescription();
    }
}
