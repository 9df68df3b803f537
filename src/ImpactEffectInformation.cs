/*
 * Holds the impact-effect catalogue, in which each Impact entry carries an id and a list of Effect
 * entries. The catalogue is an XML document parsed into a static ImpactInformationsXml on first
 * use. GetImpactEffectsById calls Init itself, so callers need no setup. The InformationXml
 * property returns whatever is cached and stays null until Init has run. write serializes the
 * cached object to Impacts.xml under the persistent data path.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots.Information;
using UnityEngine;

#endregion

/// <summary>
/// Класс необходмых для вывода бонусов/пенальти
/// </summary>
public class ImpactEffectInformation : MonoBehaviour
{
    public const string INFORMATION_FILE = "Game/Information/ImpactEffects";

    private static ImpactInformationsXml _InformationXml;
    private static DateTime _objInfoStamp;

    public static ImpactInformationsXml InformationXml
    {
        get { return _InformationXml; }
    }

    /// <summary>
    /// Parses only once; later calls do nothing while the cache is set.
    /// </summary>
    public static void Init()
    {
        if (_InformationXml == null)
        {
            _objInfoStamp = DateTime.Now;
            TextReader textReader = SingleStorage.GetPathToFile(INFORMATION_FILE);
            var serializer = new XmlSerializer(typeof (ImpactInformationsXml));
            _InformationXml = (ImpactInformationsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
    }

    /// <summary>
    /// FileMode.Create replaces any existing Impacts.xml. The file receives the catalogue as it
    /// stands in memory, including changes made through InformationXml.
    /// </summary>
    public static void write()
    {
        var fileInfo = new FileInfo(Application.persistentDataPath + "/Impacts.xml");
        var serializer = new XmlSerializer(typeof (ImpactInformationsXml));
        FileStream textReader = fileInfo.Open(FileMode.Create);
        serializer.Serialize(textReader, _InformationXml);
        textReader.Close();
    }

    #region Public functions

    /// <summary>
    /// Returns null when no Impact has the given id.
    /// </summary>
    public static ImpactInfo GetImpactEffectsById(string id)
    {
        Init();
        ImpactInfo go = _InformationXml.GetObjectEffectById(id);
        if (go != null)
        {
            return go;
        }
        return null;
    }

    #endregion
}

#region XML

[XmlRootAttribute("Impacts")]
public class ImpactInformationsXml
{
    [XmlElement("Impact")]
    public List<ImpactInfo> Impacts = new List<ImpactInfo>();


    public ImpactInfo GetObjectEffectById(string id)
    {
        // List.Find returns the first Impact whose id is exactly equal, or null if none matches.
        return Impacts.Find(go => go.Id == id);
    }
}

[XmlRootAttribute("Impact")]
public class ImpactInfo
{
    [XmlAttribute("id")]
    public string Id;

    [XmlElement("Effect")]
    public List<Net.Galreto.Warbots.Information.EffectInformation> Effects =
        new List<Net.Galreto.Warbots.Information.EffectInformation>();
}

#endregion
