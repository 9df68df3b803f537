using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Sound and music descriptions by id: the clip path under Resources, looping, delay and fades.
    /// </summary>
    public class SoundManagerXML
    {
        public const string INFORMATION_FILE = "Game/Information/SoundManagerXML";
        private static InformationsSoundXml mXml;

        /// <summary>
        /// Parses once unless isReloaded is true; the parsed set is shared statically.
        /// </summary>
        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(InformationsSoundXml));
                mXml = deserializer.Deserialize(reader) as InformationsSoundXml;
                reader.Close();
            }
        }

        /// <summary>
        /// The description of the sound, or null when the id is unknown.
        /// </summary>
        public static InformationSoundXml GetSound(string id)
        {
            Init(false);
            return mXml.Sounds.Find(go => go.id == id);
        }

        public static bool ExistSoundMusic(string id)
        {
            return GetSound(id) != null;
        }
    }

    [XmlRoot("Sounds")]
    public class InformationsSoundXml
    {
        [XmlElement("Sound")]
        public List<InformationSoundXml> Sounds = new List<InformationSoundXml>();
    }

    [XmlRoot("Sound")]
    public class InformationSoundXml
    {
        [XmlAttribute("id")]
        public string id;

        /// <summary>
        /// "music" for music; anything else is a one-shot sound.
        /// </summary>
        [XmlAttribute("type")]
        public string type = "sound";

        /// <summary>
        /// Resources path of the clip, without extension.
        /// </summary>
        [XmlAttribute("path")]
        public string path;

        /// <summary>
        /// Present (whatever its value) for a looping sound.
        /// </summary>
        [XmlAttribute("loop")]
        public string loop;

        /// <summary>
        /// Seconds, read with Convert.ToDouble; absent means 0.
        /// </summary>
        [XmlAttribute("timeToBegin")]
        public string timeToBegin;

        [XmlAttribute("fadein")]
        public string fadein;

        [XmlAttribute("fadeout")]
        public string fadeout;

        public string GetSoundPath()
        {
            return path;
        }
    }
}
