using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Particle effect descriptions by id: the prefab path under Resources and how it moves.
    /// </summary>
    public class EffectManagerXML
    {
        public const string INFORMATION_FILE = "Game/Information/EffectManagerXML";
        private static InformationsEffectXml mXml;

        /// <summary>
        /// Parses once unless isReloaded is true; the parsed set is shared statically.
        /// </summary>
        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(InformationsEffectXml));
                mXml = deserializer.Deserialize(reader) as InformationsEffectXml;
                reader.Close();
            }
        }

        /// <summary>
        /// The description of the effect, or null when the id is unknown.
        /// </summary>
        public static InformationEffectXml GetEffect(string id)
        {
            Init(false);
            return mXml.Effects.Find(go => go.id == id);
        }
    }

    [XmlRoot("Effects")]
    public class InformationsEffectXml
    {
        [XmlElement("Effect")]
        public List<InformationEffectXml> Effects = new List<InformationEffectXml>();
    }

    [XmlRoot("Effect")]
    public class InformationEffectXml
    {
        [XmlAttribute("id")]
        public string id;

        /// <summary>
        /// Resources path of the effect prefab.
        /// </summary>
        [XmlAttribute("path")]
        public string path;

        /// <summary>
        /// Attached to its owner and ended with it.
        /// </summary>
        [XmlAttribute("isStatic")]
        public bool IsStatic;

        /// <summary>
        /// Travels from its owner to the target.
        /// </summary>
        [XmlAttribute("isMoving")]
        public bool IsMoving;

        /// <summary>
        /// Stretched from its owner to the target.
        /// </summary>
        [XmlAttribute("isStretch")]
        public bool IsStretch;

        /// <summary>
        /// Seconds, read with Convert.ToDouble; absent means 0.
        /// </summary>
        [XmlAttribute("timeToBegin")]
        public string TimeToBegin;
    }
}
