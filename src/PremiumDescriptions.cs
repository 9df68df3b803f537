/*
 * Looks up premium names and descriptions from an XML text asset under Resources and returns them
 * in the current game language. The first GetPremiumDescriptionById call deserializes the file
 * once into a static PremiumDescriptionsXml that later calls reuse. Each call matches the id and
 * converts the entry with ToPremiumDescription. The language is chosen at conversion time, so
 * switching Context.Language affects later lookups without reloading the file.
 */
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class PremiumDescriptions
{
    /// <summary>
    /// Resources path without file extension, relative to a Resources folder.
    /// </summary>
    public const string PREMIUM_FILE = "Game/Warehouse/premiums";

    private static PremiumDescriptionsXml _premiumDescriptionsXml;

    public static PremiumDescription GetPremiumDescriptionById(string id)
    {
        if (_premiumDescriptionsXml == null)
        {
            // A missing or non-text asset gives null here, and the next line then throws.
            TextAsset xml = Resources.Load(PREMIUM_FILE) as TextAsset;
            TextReader tr = new StringReader(xml.text);
            XmlSerializer s = new XmlSerializer(typeof(PremiumDescriptionsXml));
            _premiumDescriptionsXml = s.Deserialize(tr) as PremiumDescriptionsXml;
            tr.Close();
        }
        PremiumDescriptionXml description = _premiumDescriptionsXml.GetDescriptionById(id);
        // An unknown id returns null rather than throwing.
        return description == null ? null : description.ToPremiumDescription();
    }
}

[XmlRoot("premiums")]
public class PremiumDescriptionsXml
{
    [XmlElement("premium")]
    public System.Collections.Generic.List<PremiumDescriptionXml> impacts =
        new System.Collections.Generic.List<PremiumDescriptionXml>();


    /// <summary>
    /// Linear scan in file order; a duplicate id resolves to its first entry, and no match returns
    /// null.
    /// </summary>
    public PremiumDescriptionXml GetDescriptionById(string id)
    {
        foreach (PremiumDescriptionXml v in impacts)
        {
            if (v.Id.Equals(id))
            {
                return v;
            }
        }
        return null;
    }
}

[XmlRoot("premium")]
public class PremiumDescriptionXml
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

    public PremiumDescription ToPremiumDescription()
    {
        PremiumDescription description = new PremiumDescription();
        description.Id = this.Id;
        // Only Russian picks the ru_ fields; every other language falls back to English.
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

public class PremiumDescription
{
    public string Id;
    public string Name;
    public string Descr;
}
