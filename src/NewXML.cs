/*
 * Provides news messages with date, headline and description in Russian and English from a
 * document parsed once into a static cache. GetAllNews returns the cached list in document order.
 * Each item picks its text for the current language through its To methods.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;

public class NewsXML
{
    public const string FILE = "Game/Information/NewsXML";

    private static NewsDescriptionsXml _moduleDescriptionsXml;


    /// <summary>
    /// Returns the shared list itself; adding or removing items changes what every later call sees.
    /// </summary>
    public static List<NewsDescriptionXml> GetAllNews()
    {
        if (_moduleDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(FILE);
            var serializer = new XmlSerializer(typeof (NewsDescriptionsXml));
            _moduleDescriptionsXml = (NewsDescriptionsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
        return _moduleDescriptionsXml.news;

    }    
}

[XmlRootAttribute("news")]
public class NewsDescriptionsXml
{
    [XmlElement("message")]
    public List<NewsDescriptionXml> news = new List<NewsDescriptionXml>();
}

[XmlRootAttribute("message")]
public class NewsDescriptionXml
{   
    [XmlElement("ru_date")]
    public string RuDate;

    [XmlElement("en_date")]
    public string EnDate;

    [XmlElement("ru_news")]
    public string RuNews;

    [XmlElement("en_news")]
    public string EnNews;

    [XmlElement("ru_description")]
    public string RuDescription;

    [XmlElement("en_description")]
    public string EnDescription;

    /// <summary>
    /// ToDescription, ToDate and ToNews share one rule: Russian text only when the language is
    /// Russian, English text for every other language.
    /// </summary>
    public string ToDescription()
    {
        switch (Context.Language)
        {
            case SupportLanguage.Russian:
                return RuDescription;
            default:
                return EnDescription;
        }
    }    

    public string ToDate()
    {
        switch (Context.Language)
        {
            case SupportLanguage.Russian:
                return RuDate;
            default:
                return EnDate;
        }
    }

    public string ToNews()
    {
        switch (Context.Language)
        {
            case SupportLanguage.Russian:
                return RuNews;
            default:
                return EnNews;
        }
    }
}
