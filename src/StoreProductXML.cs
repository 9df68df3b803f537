/*
 * Provides store product descriptions from an XML file. Loading fills a static StoreProductsXmls
 * cache once, and GetProductById looks products up by id. Each product returns its label and
 * description in the current language: Russian uses the -ru elements and every other language
 * falls back to the -en ones. Missing text comes back as an empty string.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

public class StoreProductXML : MonoBehaviour
{
    public const string FILE = "Game/Information/StoreProducte";
    private static StoreProductsXmls _productsXmls;
    /// <summary>
    /// inint informations
    /// </summary>
    public static void Loading()
    {
        // The cache has no reload path; after the first load the file is never read again.
        if (_productsXmls == null)
        {
            TextReader reader = SingleStorage.GetPathToFile(StoreProductXML.FILE);
            XmlSerializer deserializer = new XmlSerializer(typeof(StoreProductsXmls));
            _productsXmls = deserializer.Deserialize(reader) as StoreProductsXmls;
            reader.Close();
        }
    }
    public static StoreProductsXml GetProductById(string id)
    {
        Loading();
        return _productsXmls.GetProductById(id);
    }
    /// <summary>
    /// Unlike GetProductById this does not call Loading, so the cache must already have been filled
    /// by an earlier call.
    /// </summary>
    public static bool Find(string id)
    {
        StoreProductsXml desicription = _productsXmls.Products.Find(go => go.Id == id);
        return !(desicription == null);
    }
}

[XmlRoot("Products")]
public class StoreProductsXmls
{
    [XmlElement("Product")]
    public List<StoreProductsXml> Products = new List<StoreProductsXml>();

    /// <summary>
    /// Returns the first product with exactly this id, or null; any later duplicates are never
    /// reached.
    /// </summary>
    public StoreProductsXml GetProductById(string id)
    {
        foreach (StoreProductsXml _productsXml in Products)
        {
            if (_productsXml.Id == id) { return _productsXml; }
        }
        return null;
    }
}

[XmlRoot("Product")]
public class StoreProductsXml
{
    [XmlAttribute("id")]
    public string Id;
    [XmlAttribute("category")]
    public string Category;
    [XmlAttribute("icon")]
    public string Icon;
    [XmlElement("label-ru")]
    public string RuLabel;
    [XmlElement("label-en")]
    public string EnLabel;
    [XmlElement("description-ru")]
    public string RuDescription;
    [XmlElement("description-en")]
    public string EnDescription;

    public string ToLabel()
    {
        string res = string.Empty;
        var supportLanguage = Context.Language;
        switch (supportLanguage)
        {
            case SupportLanguage.Russian:
                res = RuLabel;
                break;
            default:
                res = EnLabel;
                break;
        }

        // An absent label element leaves the field null after deserialization; replacing it with
        // an empty string means callers never get null.
        if (res == null)
        {
            res = string.Empty;
        }

        return res;
    }
    public string ToDescription()
    {
        string res = string.Empty;

        SupportLanguage supportLanguage = Context.Language;
        switch (supportLanguage)
        {
            case SupportLanguage.Russian:
                res = RuDescription;
                break;
            default:
                res = EnDescription;
                break;
        }
        if (res == null)
        {
            res = string.Empty;
        }

        return res;
    }

}
