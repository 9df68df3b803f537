/*
 * Loads a table of named bounding boxes once from an XML TextAsset in Resources and returns them
 * by name as Bounds. addSize appends new entries rounded to 0.1, and write saves the whole table
 * under persistentDataPath. addSize and write use the table without loading it, so Init or
 * GetBounds must run first.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class ObjectsSize
{
    public const string OBJECTSSIZE_FILE = "Game/Warehouse/objectsSize";

    private static ObjectsSizeXml _questItemsDescriptionsXml;

    public static void Init()
    {
        if (_questItemsDescriptionsXml == null)
        {
            // Resources.Load takes a path without the file extension, relative to a Resources
            // folder.
            var asset = Resources.Load(OBJECTSSIZE_FILE) as TextAsset;
            TextReader reader = new StringReader(asset.text);
            var serializer = new XmlSerializer(typeof(ObjectsSizeXml));
            _questItemsDescriptionsXml = serializer.Deserialize(reader) as ObjectsSizeXml;
            reader.Close();
        }
    }

    public static void write()
    {
        var file = new FileInfo(Application.persistentDataPath + "/objectsSize.xml");
        var serializer = new XmlSerializer(typeof(ObjectsSizeXml));
        // FileMode.Create replaces any existing file.
        var stream = file.Open(FileMode.Create);
        serializer.Serialize(stream, _questItemsDescriptionsXml);
        stream.Close();
    }

    public static void addSize(string name, Bounds bb, Transform obj)
    {
        // A name already present keeps its first entry and the new bounds are ignored.
        if (_questItemsDescriptionsXml.GetSizeByName(name) == null)
        {
            var size = new ObjectSize();
            size.Name = name;
            // Each component is rounded to one decimal, e.g. 1.26 becomes 12.6, rounds to 13, and
            // ends as 1.3.
            size.Pos = new Vector3(Mathf.Round(bb.center.x*10)/10, Mathf.Round(bb.center.y*10)/10, Mathf.Round(bb.center.z*10)/10);
            size.Size = new Vector3(Mathf.Round(bb.size.x*10)/10, Mathf.Round(bb.size.y*10)/10, Mathf.Round(bb.size.z*10)/10);
            _questItemsDescriptionsXml.objects.Add(size);
        }
    }

    public static Bounds? GetBounds(string name)
    {
        Init();
        var size = _questItemsDescriptionsXml.GetSizeByName(name);
        if (size != null)
        {
            // Pos becomes the Bounds center and Size its full extents.
            return new Bounds(size.Pos, size.Size);
        }
        return null;
    }
}

[XmlRoot("objects")]
public class ObjectsSizeXml
{
    [XmlElement("object")]
    public List<ObjectSize> objects = new List<ObjectSize>();

    public ObjectSize GetSizeByName(string name)
    {
        // A linear scan; the first entry whose name matches exactly, case included, is returned.
        foreach (var size in objects)
        {
            if (size.Name.Equals(name))
            {
                return size;
            }
        }
        return null;
    }
}

[XmlRoot("object")]
public class ObjectSize
{
    [XmlAttribute("name")]
    public string Name;

    /// <summary>
    /// XmlSerializer writes a Vector3 through its public x, y and z fields.
    /// </summary>
    [XmlElement("Pos")]
    public Vector3 Pos;

    [XmlElement("Size")]
    public Vector3 Size;
}
