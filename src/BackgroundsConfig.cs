/*
 * Maps scene names to background image names. The mapping is read once from an XML text asset
 * under Resources and cached in a static dictionary. GetBackgroundName fills the cache on first
 * use. ReadConfig deserializes the whole file and copies each entry into the cache, throwing on a
 * repeated scene name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlRoot("backgrounds-config")]
public class BackgroundsConfig
{
	public const string BackgroundsDir = "UI/Backgrounds";

	public const string BackgroundsConfigFile = BackgroundsDir + "/backgrounds";

	public static Dictionary<string, string> config;

	[XmlElement("background")]
	public List<SceneBackground> List = new List<SceneBackground>();

	public static string GetBackgroundName(string scene)
	{
		if (config == null)
		{
			ReadConfig();
		}

		string backgroundName;
		// A scene with no entry yields null rather than an exception.
		if (!config.TryGetValue(scene, out backgroundName))
		{
			backgroundName = null;
		}
		return backgroundName;
	}

	public static void ReadConfig()
	{
		// The cache is assigned before parsing. If a duplicate stops the loop, config stays
		// non-null and partly filled, so GetBackgroundName will not read the file again.
		config = new Dictionary<string, string>();

		XmlSerializer Deserializer = new XmlSerializer(typeof(BackgroundsConfig));
		TextAsset configAsset = Resources.Load(BackgroundsConfigFile) as TextAsset;
		TextReader reader = new StringReader(configAsset.text);
		BackgroundsConfig configObj = Deserializer.Deserialize(reader) as BackgroundsConfig;
		reader.Close();

		foreach (SceneBackground back in configObj.List)
		{
			if (config.ContainsKey(back.SceneName))
			{
				throw new System.SystemException("dublicate background for scene " + back.SceneName);
			}
			config.Add(back.SceneName, back.BackgroundName);
		}
	}
}

[XmlRoot("background")]
public class SceneBackground
{
	[XmlAttribute("scene")]
	public string SceneName;

	[XmlAttribute("background")]
	public string BackgroundName;
}
