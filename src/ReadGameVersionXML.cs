/*
 * Parses a version element with ios and android integer attributes into GameVersionXML and stores
 * the current platform's value as PlayerContext.VersionClient. The Windows player takes the
 * android value, and other platforms leave it unchanged.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

class ReadGameVersionXML {
    private static InformationsXml informationsXml;

    public static void Init(string file) {
        XmlSerializer ser = new XmlSerializer(typeof(GameVersionXML));
        TextReader tr = new StringReader(file);
        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver, external DTDs and entities referenced by the document are not fetched.
        settings.XmlResolver = null;
        XmlReader reader = XmlReader.Create(tr, settings);
        GameVersionXML GameVersion = ser.Deserialize(reader) as GameVersionXML;
        if (Application.platform == RuntimePlatform.Android) {
            PlayerContext.VersionClient = GameVersion.Android;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            PlayerContext.VersionClient = GameVersion.IOS;
        } else
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            PlayerContext.VersionClient = GameVersion.Android;
        }
    }
}

[XmlRoot("version")]
public class GameVersionXML {
    [XmlAttribute("ios")]
    public int IOS;

    [XmlAttribute("android")]
    public int Android;
}
