/*
 * Loads artifact names and descriptions from an XML text asset under Resources and returns them in
 * the current game language. The first GetArtifactDescriptionById call deserializes the whole file
 * into a static ArtifactDescriptionsXml, and later calls reuse it for the rest of the run. Each
 * call scans that list for the id and converts the match with ToArtifactDescription. The language
 * is picked at conversion time, so a change of Context.Language affects later lookups without
 * reloading the file.
 */
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class ArtifactDescriptions
{
    /// <summary>
    /// Resources path without file extension, relative to a Resources folder, as Resources.Load
    /// expects.
    /// </summary>
    public const string MODULES_FILE = "Game/Warehouse/artifacts";

    private static ArtifactDescriptionsXml _artifactDescriptionsXml;

    public static ArtifactDescription GetArtifactDescriptionById(string id)
    {
        if (_artifactDescriptionsXml == null)
        {
            // A missing or non-text asset leaves xml null here, and reading xml.text on the next
            // line then throws.
            TextAsset xml = Resources.Load(MODULES_FILE) as TextAsset;
            TextReader tr = new StringReader(xml.text);
            XmlSerializer s = new XmlSerializer(typeof(ArtifactDescriptionsXml));
            _artifactDescriptionsXml = s.Deserialize(tr) as ArtifactDescriptionsXml;
            tr.Close();
        }
        ArtifactDescriptionXml description = _artifactDescriptionsXml.GetDescriptionById(id);
        // An unknown id gives null instead of an exception, so callers must check the result.
        return description == null ? null : description.ToArtifactDescription();
    }
}

[XmlRoot("artifacts")]
public class ArtifactDescriptionsXml
{
    [XmlElement("artifact")]
    public System.Collections.Generic.List<ArtifactDescriptionXml> impacts =
        new System.Collections.Generic.List<ArtifactDescriptionXml>();


    /// <summary>
    /// Linear scan in file order: with duplicate ids the first entry wins, and no match returns
    /// null.
    /// </summary>
    public ArtifactDescriptionXml GetDescriptionById(string id)
    {
        foreach (ArtifactDescriptionXml v in impacts)
        {
            if (v.Id.Equals(id))
            {
                return v;
            }
        }
        return null;
    }
}

[XmlRoot("artifact")]
public class ArtifactDescriptionXml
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

    public ArtifactDescription ToArtifactDescription()
    {
        ArtifactDescription description = new ArtifactDescription();
        description.Id = this.Id;
        // Only Russian selects the ru_ fields; every other language value falls back to the
        // English ones.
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

public class ArtifactDescription
{
    public string Id;
    public string Name;
    public string Descr;
}
