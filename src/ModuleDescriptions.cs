/*
 * Looks up module names and descriptions from an XML text asset under Resources and returns them
 * in the current game language. The first GetModuleDescriptionById call deserializes the file into
 * a static ModuleDescriptionsXml that later calls reuse. Each call then finds the entry by id and
 * builds a ModuleDescription with ToModuleDescription. Because the language is chosen at
 * conversion, switching Context.Language changes later results without reloading the file.
 */
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class ModuleDescriptions
{
    /// <summary>
    /// Resources path without file extension, relative to a Resources folder.
    /// </summary>
    public const string MODULES_FILE = "Game/Warehouse/modules";

    private static ModuleDescriptionsXml _moduleDescriptionsXml;

    public static ModuleDescription GetModuleDescriptionById(string id)
    {
        if (_moduleDescriptionsXml == null)
        {
            // If the asset is missing or is not text, xml is null and the next line throws.
            TextAsset xml = Resources.Load(MODULES_FILE) as TextAsset;
            TextReader tr = new StringReader(xml.text);
            XmlSerializer s = new XmlSerializer(typeof(ModuleDescriptionsXml));
            _moduleDescriptionsXml = s.Deserialize(tr) as ModuleDescriptionsXml;
            tr.Close();
        }
        ModuleDescriptionXml description = _moduleDescriptionsXml.GetDescriptionById(id);
        // An id not in the file yields null; callers must handle that.
        return description == null ? null : description.ToModuleDescription();
    }
}

[XmlRoot("modules")]
public class ModuleDescriptionsXml
{
    [XmlElement("module")]
    public System.Collections.Generic.List<ModuleDescriptionXml> impacts =
        new System.Collections.Generic.List<ModuleDescriptionXml>();


    /// <summary>
    /// Scans in file order; the first entry with a matching id is returned, and none gives null.
    /// </summary>
    public ModuleDescriptionXml GetDescriptionById(string id)
    {
        foreach (ModuleDescriptionXml v in impacts)
        {
            if (v.Id.Equals(id))
            {
                return v;
            }
        }
        return null;
    }
}

[XmlRoot("module")]
public class ModuleDescriptionXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("icon_name")]
    public string IconName;

    [XmlElement("ru_name")]
    public string RuName;

    [XmlElement("en_name")]
    public string EnName;

    [XmlElement("ru_description")]
    public string RuDescription;

    [XmlElement("en_description")]
    public string EnDescription;

    public ModuleDescription ToModuleDescription()
    {
        ModuleDescription description = new ModuleDescription();
        description.Id = this.Id;
        // Russian takes the ru_ fields; any other language gets the English ones.
        switch (Context.Language)
        {
            case SupportLanguage.Russian:
                description.Name = RuName;
                description.Descr = RuDescription;
                break;

            default:
                description.Name = EnName;
                description.Descr = EnDescription;
                break;
        }
        return description;
    }
}

public class ModuleDescription
{
    public string Id;
    public string Name;
    public string Descr;
}
