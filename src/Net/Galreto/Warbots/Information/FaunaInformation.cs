/*
 * Reads the bird settings from an XML resource the first time InformationXml is read, and keeps
 * them in a static field for the rest of the run. FaunaInformationXml holds the flock size and the
 * list of kinds. Each FaunaInfoXml gives the paths of a model and its textures, a tint built from
 * three byte attributes, and a Material slot that spawning code fills in and reuses.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// The birds flying over a battle: how many at once and the kinds to pick from.
    /// </summary>
    public class FaunaInformation
    {
        public const string INFORMATION_FILE = "Game/Information/FaunaInformation";
        private static FaunaInformationXml mXml;

        public static FaunaInformationXml InformationXml
        {
            get
            {
                // The other loaders take Init(bool) and can reload; this getter has no reload, so
                // the file is parsed once and kept.
                if (mXml == null)
                {
                    TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                    XmlSerializer deserializer = new XmlSerializer(typeof(FaunaInformationXml));
                    mXml = deserializer.Deserialize(reader) as FaunaInformationXml;
                    reader.Close();
                }
                return mXml;
            }
        }
    }

    [XmlRoot("Fauna")]
    public class FaunaInformationXml
    {
        [XmlAttribute("count")]
        public int CountFauna;

        [XmlElement("Kind")]
        public List<FaunaInfoXml> Information = new List<FaunaInfoXml>();
    }

    public class FaunaInfoXml
    {
        [XmlAttribute("pathModel")]
        public string PathModel;
        [XmlAttribute("pathDiffuse")]
        public string PathDiffuse;
        [XmlAttribute("pathNormal")]
        public string PathNormal;
        /// <summary>
        /// An attribute missing from the XML keeps its default, so a kind with no colour attributes
        /// is tinted white (255, 255, 255).
        /// </summary>
        [XmlAttribute("red")]
        public byte Red = 255;
        [XmlAttribute("green")]
        public byte Green = 255;
        [XmlAttribute("blue")]
        public byte Blue = 255;

        [XmlIgnore]
        public Color Color
        {
            // Alpha is fixed at 255. Color32 converts implicitly to Color by dividing each byte by
            // 255, so red="128" becomes about 0.502.
            get { return new Color32(Red, Green, Blue, 255); }
        }

        /// <summary>
        /// Built on the first spawn of this kind and shared by the later ones.
        /// </summary>
        [XmlIgnore]
        public Material Material;
    }
}
