/*
 * XML shapes for stat icons, each entry with a numeric id, an icon name and Russian and English
 * descriptions. GetModule finds the entry for a stat enum value, and ToDescription picks text by
 * the current language.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("StatsIcon")]
public class StatsIconDescriptionsXml
{
    [XmlElement("stats")]
    public List<StatIconDescriptionXml> statsIcon = new List<StatIconDescriptionXml>();

    public StatIconDescriptionXml GetModule(DetailDialogController.enumModuleStats enumModule)
    {
        // Ids in the file are one-based: enum value 0 matches id 1 and value 2 matches id 3.
        return statsIcon.Find(go => go.Id == (int)enumModule + 1);
    }
}
[XmlRoot("stats")]
public class StatIconDescriptionXml
{
    [XmlAttribute("id")]
    public int Id;
    [XmlAttribute("icon")]
    public string icon;
    [XmlElement("ru_description")]
    public string RuDescription;
    [XmlElement("en_description")]
    public string EnDescription;

    public string ToDescription()
    {
        string res;
    
        SupportLanguage supportLanguage = Net.Galreto.Warbots.Context.Language;
        switch (supportLanguage)
        {
            case SupportLanguage.Russian:
                res = RuDescription;
                break;
            default:
                // Unlike the store product texts, a missing description is returned here as null.
                res = EnDescription;
                break;
        }

        return res;
    }
}
