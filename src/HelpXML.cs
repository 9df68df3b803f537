/*
 * Looks up localized help text for a scene in an XML document that is deserialized on the first
 * call and then kept in a static field. HelpXML reads and caches the document. HelpDescriptionsXml
 * finds the message whose scene_name attribute matches. HelpDescriptionXml picks the Russian or
 * English text for the current language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;

public class HelpXML
{
    public const string MODULES_FILE = "Game/Information/HelpXML";

    private static HelpDescriptionsXml _moduleDescriptionsXml;

    /// <summary>
    /// Returns null when no message matches the scene name. Only the first call parses the file;
    /// later calls reuse the cached object.
    /// </summary>
    public static string GetDescriptionBySceneName(string scene_name)
    {
        if (_moduleDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(MODULES_FILE);
            var serializer = new XmlSerializer(typeof (HelpDescriptionsXml));
            _moduleDescriptionsXml = (HelpDescriptionsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }

        HelpDescriptionXml description = _moduleDescriptionsXml.GetDescriptionById(scene_name);

        if (description == null)
        {
            return null;
        }
        return description.ToDescription();
    }
}

/// <summary>
/// Class for xml serialization of all HelpText 
/// </summary>
[XmlRootAttribute("help")]
public class HelpDescriptionsXml
{
    [XmlElement("message")]
    public List<HelpDescriptionXml> impacts = new List<HelpDescriptionXml>();

    public HelpDescriptionXml GetDescriptionById(string scene_name)
    {
        foreach (HelpDescriptionXml operation in impacts)
        {
            // Each message needs a scene_name attribute, since Equals is called on it. Matching is
            // exact and case-sensitive, and the first match in document order wins.
            if (operation.SceneName.Equals(scene_name))
            {
                return operation;
            }
        }

        return null;
    }
}

/// <summary>
/// Class for xml serialization of description of help.
/// </summary>
[XmlRootAttribute("message")]
public class HelpDescriptionXml
{
    [XmlAttribute("scene_name")]
    public string SceneName;

    [XmlElement("ru_description")]
    public string RuDescription;

    [XmlElement("en_description")]
    public string EnDescription;

    public string ToDescription()
    {
        // Any language other than Russian falls back to the English text.
        switch (Context.Language)
        {
            case SupportLanguage.Russian:
                return RuDescription;
            default:
                return EnDescription;
        }
    }
}
