using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// The design objects of the maps (buildings, rocks, trees): model path, shading flags and the
    /// textures per region.
    /// </summary>
    public class DesignObjectInformation
    {
        public const string INFORMATION_FILE = "Game/Information/DesignObjectInformation";
        private static DesignObjectsXml mXml;

        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(DesignObjectsXml));
                mXml = deserializer.Deserialize(reader) as DesignObjectsXml;
                reader.Close();
            }
        }

        /// <summary>
        /// Null when no object has this id.
        /// </summary>
        public static DesignObjectInfo GetObject(int id)
        {
            Init(false);
            return mXml.Objects.Find(o => o.Id == id);
        }

        /// <summary>
        /// Looks an object up by its model name (the children of a "combo" model are named so).
        /// </summary>
        public static DesignObjectInfo GetObject(string modelIdName)
        {
            Init(false);
            return mXml.Objects.Find(o => o.Name == modelIdName);
        }

        public static TextureInfo GetTexture(int id, MapRegionType region)
        {
            DesignObjectInfo info = GetObject(id);
            return info == null ? null : info.GetTexture(region);
        }

        public static bool Exist(int id)
        {
            return GetObject(id) != null;
        }
    }

    [XmlRoot("DesignObjects")]
    public class DesignObjectsXml
    {
        [XmlElement("Object")]
        public List<DesignObjectInfo> Objects = new List<DesignObjectInfo>();
    }

    public class DesignObjectInfo
    {
        [XmlAttribute("id")]
        public int Id;
        [XmlAttribute("name")]
        public string Name;
        [XmlAttribute("path")]
        public string Path;
        [XmlAttribute("ruName")]
        public string RuName;
        [XmlAttribute("enName")]
        public string EnName;
        [XmlAttribute("alpha")]
        public bool Alpha;
        [XmlAttribute("diffuse")]
        public bool Diffuse;
        [XmlAttribute("specular")]
        public bool Specular;
        [XmlAttribute("unlit")]
        public bool Unlit;
        [XmlAttribute("calcBorder")]
        public bool CalcBorder;
        [XmlAttribute("floorHeight")]
        public float FloorHeight;

        [XmlElement("Texture")]
        public List<TextureInfo> Textures = new List<TextureInfo>();

        /// <summary>
        /// The texture of that region ("desert", "arctic", "forest", "jungle"); a texture without a
        /// region serves every region that has none of its own.
        /// </summary>
        public TextureInfo GetTexture(MapRegionType region)
        {
            string name = GameObjectFactory.GameObjectFactory.GetPathByRegionType(region);
            return Textures.Find(t => t.Region == name) ?? Textures.Find(t => string.IsNullOrEmpty(t.Region));
        }
    }

    public class TextureInfo
    {
        [XmlAttribute("region")]
        public string Region;
        [XmlAttribute("pathDiffuse")]
        public string PathDiffuse;
        [XmlAttribute("pathNormals")]
        public string PathNormals;
        /// <summary>
        /// Alpha-test threshold; above 0 the object is drawn cut out.
        /// </summary>
        [XmlAttribute("cutOff")]
        public float CutOff;
        [XmlAttribute("red")]
        public int ChannelColorRed;
        [XmlAttribute("green")]
        public int ChannelColorGreen;
        [XmlAttribute("blue")]
        public int ChannelColorBlue;
    }
}
