using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Effects and sounds of the design objects, keyed by the object id: those that run while the
    /// object stands, and those played when a building is destroyed.
    /// </summary>
    public class DesigneObjectEffects
    {
        public const string INFORMATION_FILE = "Game/Information/DesigneObjectEffects";
        private static DesigneObjectEffectsXml mXml;

        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(DesigneObjectEffectsXml));
                mXml = deserializer.Deserialize(reader) as DesigneObjectEffectsXml;
                reader.Close();
            }
        }

        /// <summary>
        /// Null when the object has no standing effects.
        /// </summary>
        public static ObjectEffect GetObjectEffectsById(int id)
        {
            Init(false);
            return mXml.Objects.Find(o => o.Id == id);
        }

        /// <summary>
        /// Null when the object has no destroy effects.
        /// </summary>
        public static DestroyObjectEffect GetDestroyObjectEffectById(int id)
        {
            Init(false);
            return mXml.Destroys.Find(o => o.Id == id);
        }
    }

    [XmlRoot("DesigneObjectEffects")]
    public class DesigneObjectEffectsXml
    {
        [XmlElement("Object")]
        public List<ObjectEffect> Objects = new List<ObjectEffect>();

        [XmlElement("Destroy")]
        public List<DestroyObjectEffect> Destroys = new List<DestroyObjectEffect>();
    }

    public class ObjectEffect
    {
        [XmlAttribute("id")]
        public int Id;

        [XmlElement("Effect")]
        public List<EffectInformation> Effects = new List<EffectInformation>();
    }

    /// <summary>
    /// The ruin of a building: its texture, the design object laid under it and that floor's tint.
    /// </summary>
    public class DestroyObjectEffect
    {
        [XmlAttribute("id")]
        public int Id;
        [XmlAttribute("destroyPathDiff")]
        public string DestroyPathDiff;
        [XmlAttribute("idDestroyFloor")]
        public int IdDestroyFloor;
        [XmlAttribute("red")]
        public byte Red = 255;
        [XmlAttribute("green")]
        public byte Green = 255;
        [XmlAttribute("blue")]
        public byte Blue = 255;

        [XmlElement("Effect")]
        public List<EffectInformation> Effects = new List<EffectInformation>();

        [XmlIgnore]
        public Color DestroyColor
        {
            get { return new Color32(Red, Green, Blue, 255); }
        }
    }
}
