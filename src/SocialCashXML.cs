/*
 * Looks up a social-network product's description in an XML file. The file is read on the first
 * call and kept in a static field for every later call. Each description returns its Russian texts
 * when Context.Language is Russian and its English texts otherwise.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class SocialCashXML
{
    public const string SOCIAL_CASH_FILE = "Game/Information/SocialCash";

    private static SocialCashDescriptionsXml _descriptions;

    public static SocialCashDescriptionXml GetDescription(string productId)
    {
        if (_descriptions == null)
        {
            TextReader tr = SingleStorage.GetPathToFile(SOCIAL_CASH_FILE);
            _descriptions = new XmlSerializer(typeof(SocialCashDescriptionsXml)).Deserialize(tr) as SocialCashDescriptionsXml;
            tr.Close();
        }
        // Find returns null when no product has this id.
        return _descriptions.Products.Find(p => p.ProductId == productId);
    }
}

[XmlRoot("products")]
public class SocialCashDescriptionsXml
{
    [XmlElement("product")]
    public List<SocialCashDescriptionXml> Products = new List<SocialCashDescriptionXml>();
}

public class SocialCashDescriptionXml
{
    [XmlAttribute("id")]
    public string ProductId;

    [XmlAttribute("icon")]
    public string IconId;

    [XmlElement("ru_label")]
    public string RuLabel;

    [XmlElement("en_label")]
    public string EnLabel;

    [XmlElement("ru_description")]
    public string RuDescription;

    [XmlElement("en_description")]
    public string EnDescription;

    public string ToLabel()
    {
        return Context.Language == SupportLanguage.Russian ? RuLabel : EnLabel;
    }

    public string ToDescription()
    {
        return Context.Language == SupportLanguage.Russian ? RuDescription : EnDescription;
    }
}
