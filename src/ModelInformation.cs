/*
 * Keeps the catalogue of 3D models and their texture paths, read from a Resources text asset into
 * a static cache, and links game items to those models. ConnectModuleToModel and
 * ConnectImpactToModel build a key string from an item's properties and store it on the item as
 * its Hash. They then search every model's mapping list for that key and set the item's ModelInfo
 * on a match. ModelInfo stores paths without their folder prefix and adds the prefix back when
 * read. AddModel changes the cached catalogue directly, so Init must have run before it is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class ModelInformation : MonoBehaviour
{
    public const string INFORMATION_FILE = "Game/Information/Models";

    private static ModelInformationsXml _InformationXml;
    private static DateTime _objInfoStamp;

    public static ModelInformationsXml InformationXml
    {
        get { return _InformationXml; }
    }

    /// <summary>
    /// Unlike the other loaders, this reads through Resources.Load. If the asset is absent, the
    /// as-cast yields null and reading its text throws a NullReferenceException.
    /// </summary>
    public static void Init()
    {
        if (_InformationXml == null)
        {
            _objInfoStamp = DateTime.Now;
            var xmlAsset = Resources.Load(INFORMATION_FILE) as TextAsset;
            TextReader textReader = new StringReader(xmlAsset.text);
            var serializer = new XmlSerializer(typeof (ModelInformationsXml));
            _InformationXml = (ModelInformationsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
    }

    /// <summary>
    /// Overwrites Models.xml in the persistent data path with the cached catalogue, including
    /// models added through AddModel.
    /// </summary>
    public static void write()
    {
        var fileInfo = new FileInfo(Application.persistentDataPath + "/Models.xml");
        var serializer = new XmlSerializer(typeof (ModelInformationsXml));
        FileStream textReader = fileInfo.Open(FileMode.Create);
        serializer.Serialize(textReader, _InformationXml);
        textReader.Close();
    }


    /// <summary>
    /// Paths may be passed with or without their folder prefix, since the property setters strip
    /// it. The caller's list object itself becomes the model's Mapping.
    /// </summary>
    public static void AddModel(string id, string path, string texPathDiff, string texPathNrm, List<string> strs)
    {
        var modelInfo = new ModelInfo();

        modelInfo.Id = id;
        modelInfo.Path = path;
        modelInfo.PathDiffuse = texPathDiff;
        modelInfo.PathNormals = texPathNrm;
        modelInfo.Mapping = strs;
        _InformationXml.Models.Add(modelInfo);
    }

    #region Public functions

    /// <summary>
    /// Returns null when no model has the given id.
    /// </summary>
    public static ModelInfo GetModelById(string id)
    {
        Init();
        ModelInfo go = _InformationXml.GetObjectById(id);
        if (go != null)
        {
            return go;
        }
        return null;
    }

    #endregion


    /// <summary>
    /// Key example: a GUN module with GunType ПУШКА, Tier value 0, Level 3, a quality whose name
    /// starts with "r" and Version 2 gives "gun_gun_T1_L3_R_V2". The module type's lowercased name
    /// comes first, then the weapon suffix, and the tier is shifted up by one.
    /// </summary>
    public static void ConnectModuleToModel(StaticPropertiesItem.ModuleStaticProperty module)
    {
        Init();

        StringBuilder sb = new StringBuilder();
        sb.Append(module.ModuleType.ToString().ToLower());

        // Only guns get a weapon suffix. A GunType outside the five listed throws
        // ArgumentOutOfRangeException.
        if (module.ModuleType == ModuleType.GUN)
        {
            switch (module.GunType)
            {
                case GunType.РАКЕТНАЯ_УСТАНОВКА:
                    sb.Append("_rocket");
                    break;
                case GunType.ПУЛЕМЕТ:
                    sb.Append("_mgun");
                    break;
                case GunType.ПУШКА:
                    sb.Append("_gun");
                    break;
                case GunType.ЛУЧЕВОЙ:
                    sb.Append("_laser");
                    break;
                case GunType.ИНЖЕНЕРНЫЙ:
                    sb.Append("_mine");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        sb.Append("_T");
        sb.Append((int) module.Tier + 1);
        sb.Append("_L");
        sb.Append(module.Level);
        sb.Append("_");
        // Only the first character of the quality name is kept, uppercased.
        sb.Append(module.Quality.ToString().Substring(0, 1).ToUpper());
        sb.Append("_V");
        sb.Append(module.Version);

        string id = sb.ToString();

        // Hash is set before the search, so the item keeps its key even when no model matches.
        module.Hash = id;

        // The break leaves only the inner loop, so scanning continues through later models. The
        // last model in document order whose mapping holds the key wins. With no match, ModelInfo
        // keeps its previous value.
        foreach (ModelInfo modelInfo in _InformationXml.Models)
        {
            foreach (string map in modelInfo.Mapping)
            {
                if (id == map)
                {
                    module.ModelInfo = modelInfo;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Key is "impact_" plus the lowercased type name and "_L" plus the level; a level of 2 ends
    /// the key with "_L2". Hash and the model search follow the same rules as ConnectModuleToModel.
    /// </summary>
    public static void ConnectImpactToModel(StaticPropertiesItem.ImpactStaticProperty impact)
    {
        Init();

        StringBuilder sb = new StringBuilder();
        sb.Append("impact_");
        sb.Append(impact.Type.ToString().ToLower());
        sb.Append("_L");
        sb.Append(impact.Level);

        string id = sb.ToString();

        impact.Hash = id;

        foreach (ModelInfo modelInfo in _InformationXml.Models)
        {
            foreach (string map in modelInfo.Mapping)
            {
                if (id == map)
                {
                    impact.ModelInfo = modelInfo;
                    break;
                }
            }
        }
    }
}

#region XML

[XmlRootAttribute("Models")]
public class ModelInformationsXml
{
    [XmlElement("Model")]
    public List<ModelInfo> Models = new List<ModelInfo>();


    public ModelInfo GetObjectById(string id)
    {
        return Models.Find(go => go.Id == id);
    }
}

[XmlRootAttribute("Model")]
public class ModelInfo
{
    [XmlAttribute("id")]
    public string Id;

    /// <summary>
    /// Backing fields hold paths with their folder prefix removed. Name is derived from _path.
    /// </summary>
    private string _name;
    private string _path;
    private string _lowPolyPath;
    private string _pathDiffuse;
    private string _lowPolyPathDiffuse;
    private string _pathNormals;
    private string _pathDiffuseTrack;
    private string _pathNormalsTrack;

    [XmlElement("iconName")]
    public string IconName;

    [XmlElement("mapping")]
    public List<string> Mapping = new List<string>();

    /// <summary>
    /// Computed on first read as the text after the last slash of the stored path, for example
    /// "tanks/body_a" gives "body_a". A path with no slash gives -1 + 1 = 0, so the whole path is
    /// used. The result is cached only while it is non-empty.
    /// </summary>
    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = _path.Substring(_path.LastIndexOf("/") + 1);
            }
            return _name;
        }
    }

    [XmlAttribute("path")]
    public string Path
    {
        // Getters add the resource folder prefix, while setters store the value with that prefix
        // removed, so a serialize-then-load round trip stays stable.
        get { return "Characters/wb_modules/" + _path; }
        set { _path = StripPrefix(value, "Characters/wb_modules/"); }
    }

    /// <summary>
    /// Low-poly paths use their own prefix. A value carrying the regular prefix is stored unchanged
    /// and reads back with the low-poly prefix in front of it.
    /// </summary>
    [XmlAttribute("lowPolyPath")]
    public string LowPolyPath
    {
        // An unset path reads as the bare prefix rather than null, because concatenating null adds
        // nothing.
        get { return "Characters/low_models/wb_modules/" + _lowPolyPath; }
        set { _lowPolyPath = StripPrefix(value, "Characters/low_models/wb_modules/"); }
    }

    [XmlElement("pathDiffuse")]
    public string PathDiffuse
    {
        get { return "Characters/wb_modules/" + _pathDiffuse; }
        set { _pathDiffuse = StripPrefix(value, "Characters/wb_modules/"); }
    }

    [XmlElement("lowPolyPathDiffuse")]
    public string LowPolyPathDiffuse
    {
        get { return "Characters/low_models/wb_modules/" + _lowPolyPathDiffuse; }
        set { _lowPolyPathDiffuse = StripPrefix(value, "Characters/low_models/wb_modules/"); }
    }

    [XmlElement("pathNormals")]
    public string PathNormals
    {
        get { return "Characters/wb_modules/" + _pathNormals; }
        set { _pathNormals = StripPrefix(value, "Characters/wb_modules/"); }
    }

    [XmlElement("pathDiffuseTrack")]
    public string PathDiffuseTrack
    {
        get { return "Characters/wb_modules/" + _pathDiffuseTrack; }
        set { _pathDiffuseTrack = StripPrefix(value, "Characters/wb_modules/"); }
    }

    [XmlElement("pathNormalsTrack")]
    public string PathNormalsTrack
    {
        get { return "Characters/wb_modules/" + _pathNormalsTrack; }
        set { _pathNormalsTrack = StripPrefix(value, "Characters/wb_modules/"); }
    }

    /// <summary>
    /// The ordinal comparison removes one leading copy of the prefix, for example
    /// "Characters/wb_modules/a/b" becomes "a/b". Null and unprefixed values pass through
    /// unchanged.
    /// </summary>
    private static string StripPrefix(string value, string prefix)
    {
        if (value != null && value.StartsWith(prefix, StringComparison.Ordinal))
        {
            return value.Substring(prefix.Length);
        }
        return value;
    }
}

#endregion
