/*
 * Loads a table of formation cell offsets from an XML resource, keeps it in a static field and
 * looks offsets up by cell id. GetCordinate calls Init(false) itself, so the file is read on the
 * first lookup and no separate setup call is needed. Init(true) rereads the file and replaces the
 * whole table.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Offsets (dx, dy) of the formation cells that FormationWarbots sends with mission.SetBotsShape.
/// </summary>
public class FormationWarbotsXML
{
    public const string INFORMATION_FILE = "Game/Information/FormationWarbotsXML";

    /// <summary>
    /// Null until the first Init; one table shared by every caller, replaced whole on reload.
    /// </summary>
    private static FormationPositionsXml mXml;

    public static void Init(bool isReloaded)
    {
        // Without isReloaded, later calls reuse the cached table even if the file has changed.
        if (mXml == null || isReloaded)
        {
            TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
            XmlSerializer deserializer = new XmlSerializer(typeof(FormationPositionsXml));
            mXml = deserializer.Deserialize(reader) as FormationPositionsXml;
            reader.Close();
        }
    }

    /// <summary>
    /// The offset of the cell; an unknown cell gives zero.
    /// </summary>
    public static Vector2 GetCordinate(int id)
    {
        Init(false);
        // Linear search that returns the first entry with this id, so with duplicate ids the
        // earliest Position element wins.
        FormationPositionXml position = mXml.Positions.Find(go => go.Id == id);
        return position == null ? Vector2.zero : new Vector2(position.X, position.Y);
    }
}

[XmlRoot("Formation")]
public class FormationPositionsXml
{
    /// <summary>
    /// Each &lt;Position&gt; child of the root becomes one entry, in document order; e.g.
    /// &lt;Position id="3" x="1" y="-1"/&gt; gives cell 3 the offset (1, -1).
    /// </summary>
    [XmlElement("Position")]
    public List<FormationPositionXml> Positions = new List<FormationPositionXml>();
}

[XmlRoot("Position")]
public class FormationPositionXml
{
    [XmlAttribute("id")]
    public int Id;

    [XmlAttribute("x")]
    public float X;

    [XmlAttribute("y")]
    public float Y;
}
