/*
 * Maps stage ids, optionally paired with mission ids, to pools of weighted music entries read once
 * from an XML document into a static root. Both public lookups initialise the root and scan the
 * stage descriptions in document order. They return the Musics list of the first match, or null if
 * none matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;

public class MusicXML
{
    private const string FILE = "Game/Information/Music";
    private static StagesDescriptionsXml Root;


    #region Public functions

    /// <summary>
    /// Возвращает список доступных для воспроизведения на данном месте музык
    /// </summary>
    /// <returns>коллекция Id файлoв</returns>
    public static List<MusicsPul> GetMusicByID(string id)
    {
        // Returns the cached list itself, so a caller that modifies it changes the shared data for
        // later calls.
        InitRoot();
        return Root.GetMusicByID(id);
    }

    public static List<MusicsPul> GetMusicByIDAndMissionID(string id, string missionID)
    {
        InitRoot();
        return Root.GetMusicByIDAndMissionID(id, missionID);
    }

    private static void InitRoot()
    {
        if (Root == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(FILE);
            var serializer = new XmlSerializer(typeof (StagesDescriptionsXml));
            Root = (StagesDescriptionsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
    }

    #endregion
}

[XmlRootAttribute("stages-descriptions")]
public class StagesDescriptionsXml
{
    [XmlElement("stage-description")]
    public List<StageDescription> Stage = new List<StageDescription>();


    /// <summary>
    /// Matches on stage id alone. When one stage has several entries for different missions, the
    /// first in the document is returned.
    /// </summary>
    public List<MusicsPul> GetMusicByID(string id)
    {
        foreach (StageDescription musicsDescriptions in Stage)
        {
            if (musicsDescriptions.Id == id)
            {
                return musicsDescriptions.Musics;
            }
        }

        return null;
    }

    public List<MusicsPul> GetMusicByIDAndMissionID(string id, string missionId)
    {
        foreach (StageDescription musicsDescriptions in Stage)
        {
            // Both ids must match. String == treats two nulls as equal, so a null missionId
            // matches only entries without a mission-id attribute.
            if (musicsDescriptions.Id == id && musicsDescriptions.MissionId == missionId)
            {
                return musicsDescriptions.Musics;
            }
        }

        return null;
    }
}

[XmlRootAttribute("stage-description")]
public class StageDescription
{
    [XmlAttribute("stage-id")]
    public string Id;

    [XmlAttribute("mission-id")]
    public string MissionId;

    [XmlElement("musics-pul")]
    public List<MusicsPul> Musics = new List<MusicsPul>();
}

[XmlRootAttribute]
public class MusicsPul
{
    [XmlAttribute("id")]
    public string Id;

    /// <summary>
    /// Read as an int attribute; an absent weight leaves 0.
    /// </summary>
    [XmlAttribute("weight")]
    public int Weight;
}
