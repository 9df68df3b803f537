/*
 * Looks up window text entries by id from one XML file, which is deserialized on first use and
 * kept in a static field for all later lookups. WindowTextXml adds an id and a sound id to the
 * Ru/En pair it inherits from TextXml.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class EntityWindowTextXml
{
    private const string FILE = "Game/Information/EntityWindowText";
    static private RootWindowTextXml Root;

    public EntityWindowTextXml()
    {
    }

    /// <summary>
    /// Linear scan that returns the first entry whose Id matches, or null if none does.
    /// </summary>
    public static WindowTextXml GetText(string textId)
    {
        InitRoot();

        foreach (WindowTextXml windowTextXml in Root.Descriptions)
        {
            if (windowTextXml.Id == textId)
                return windowTextXml;
        }

        return null;
    }

    public static string GetSoundId(string textId)
    {
        InitRoot();

        foreach (WindowTextXml windowTextXml in Root.Descriptions)
        {
            if (windowTextXml.Id == textId)
                return windowTextXml.soundId;
        }

        return null;
    }

    /// <summary>
    /// Loads only while Root is null; the reader from SingleStorage is closed right after
    /// deserializing.
    /// </summary>
    private static void InitRoot()
    {
        if (Root == null)
        {
            var reader = SingleStorage.GetPathToFile(FILE);

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(RootWindowTextXml));
            Root = serializer.Deserialize(reader) as RootWindowTextXml;
            reader.Close();
        }
    }
}

[XmlRoot("WindowsText")]
public class RootWindowTextXml
{
    [XmlElement("WindowText")]
    public List<WindowTextXml> Descriptions = new List<WindowTextXml>();
}


[XmlRoot]
public class WindowTextXml : TextXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("soundId")]
    public string soundId;

    public string ToString()
    {
        return "mission_type_id = " + Id + " " + base.ToString();
    }
}
