using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// information about texture
    /// </summary>
    public class TextureInformation
    {
        public const string INFORMATION_FILE = "Game/Information/TextureList";
        private static TextureInfromationXml _InformationXml;

        private static DateTime _texInfoStamp;
        private static string _hashSum;

        public TextureInformation()
        {
        }

        public static TextureInfromationXml InformationXml
        {
            get { return _InformationXml; }
        }

        /// <summary>
        /// load file XML information about textures
        /// </summary>
        public static void Init(bool isReloaded)
        {
            // Passing true forces a re-read of the file even when data is already cached. False
            // parses only once.
            if (_InformationXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(TextureInfromationXml));
                _InformationXml = deserializer.Deserialize(reader) as TextureInfromationXml;
                reader.Close();
            }
        }
        /// <summary>
        /// Get information texture by name
        /// </summary>
        /// <param name="name">name</param>
        /// <returns></returns>
        public static TextureInfoXml GetTexureInfoByName(string name)
        {
            Init(false);
            return _InformationXml.GetTexureInfo(name.ToLower());
        }

        /// <summary>
        /// Get List textures
        /// </summary>
        /// <returns></returns>
        public static List<TextureInfoXml> GetTextures()
        {
            Init(false);
            // Returns the cached list itself, so callers that modify it change the shared data for
            // every later lookup.
            return _InformationXml.Textures;
        }
    }

    /// <summary>
    /// XML class
    /// </summary>
    [XmlRoot("Textures")]
    public class TextureInfromationXml
    {
        /// <summary>
        /// list textures
        /// </summary>
        [XmlElement("Texture")]
        public List<TextureInfoXml> Textures = new List<TextureInfoXml>();

        /// <summary>
        /// Get information texture information by id
        /// </summary>
        /// <param name="moduleId">texture identity</param>
        /// <returns>texture description</returns>
        public TextureInfoXml GetTexureInfo(string moduleId)
        {
            // The match is exact and case-sensitive, and the first match wins when ids repeat.
            return Textures.Find(go => go.Id == moduleId);
        }
    }

    /// <summary>
    /// XML Class description
    /// </summary>
    [XmlRoot("Model")]
    public class TextureInfoXml
    {
        /// <summary>
        /// Identity
        /// </summary>
        [XmlAttribute("id")]
        public string Id;

        /// <summary>
        /// normal texture
        /// </summary>
        [XmlAttribute("normal")]
        public bool Normal;

        /// <summary>
        /// size texture
        /// </summary>
        [XmlAttribute("size")]
        public int Size;

        /// <summary>
        /// bumpiness
        /// </summary>
        [XmlAttribute("bumpiness")]
        public float Bumpiness;

        [XmlAttribute("mipmaps")]
        public bool Mipmaps;

        /// <summary>
        /// Constructor
        /// </summary>
        public TextureInfoXml()
        {
            Id = null;
            Normal = false;
            Size = 2;
            Bumpiness = 0;
            Mipmaps = true;
        }
    }
}
