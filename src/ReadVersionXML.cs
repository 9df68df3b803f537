/*
 * Loads a list of file entries (type, folder, name, md5 and size attributes) from XML. The input
 * can be a file path or XML text. Each entry's Path is then filled as PathToFile + "/" + Name, so
 * folder "res/ui" and name "a.bin" give "res/ui/a.bin".
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Security.Permissions;

class ReadVersionXML
{
	/// <summary>
	/// Cached result of Init, shared by every later GetInformation call on this instance.
	/// </summary>
	InformationsXml informationsXml;
	public ReadVersionXML()
	{
	}

	/// <summary>
	/// Deserializes only once per instance; later calls reuse the first result even if a different
	/// path is passed. Opening throws when no file exists; nothing is created on disk.
	/// </summary>
	public void Init (string pathtoFile)
	{
		if(informationsXml == null)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(InformationsXml));
			using(FileStream stream = File.Open(pathtoFile, FileMode.Open))
			{
				informationsXml = serializer.Deserialize(XmlReader.Create(stream)) as InformationsXml;
				stream.Close();
			}	
		}
	}
	
	/// <summary>
	/// Takes XML text, not a path. Returns null if the root does not deserialize as
	/// InformationsXml.
	/// </summary>
	public static List<InformationXml> GetStringToInformation(string file)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(InformationsXml));

		TextReader reader = new StringReader(file);
		InformationsXml info = serializer.Deserialize(XmlReader.Create(reader)) as InformationsXml;
		if (info != null)
		{
			foreach (InformationXml informationXml in info.Information)
			{
				informationXml.Path = informationXml.PathToFile + "/" + informationXml.Name;
			}
		}
		return info != null ? info.Information : null;
	}

	public static List<InformationXml> GetFileToInformation(string pathToFile)
	{
		InformationsXml informationsXml = new InformationsXml();
		XmlSerializer serializer = new XmlSerializer(typeof(InformationsXml));

		// A missing file yields an empty list rather than an exception.
		if (!File.Exists(pathToFile))
		{
			return informationsXml.Information;
		}

		using (FileStream stream = File.Open(pathToFile, FileMode.OpenOrCreate))
		{
			informationsXml = serializer.Deserialize(XmlReader.Create(stream)) as InformationsXml;
			stream.Close();
		}

		foreach (InformationXml informationXml in informationsXml.Information)
		{
			informationXml.Path = informationXml.PathToFile + "/" + informationXml.Name;
		}

		return informationsXml.Information;
	}

	/// <summary>
	/// Goes through the per-instance cache, so Path is recomputed on the cached entries each call;
	/// a second path argument is ignored.
	/// </summary>
	public List<InformationXml> GetInformation(string pathToFile)
	{
		Init(pathToFile);
		if(informationsXml != null)
		{
			foreach(InformationXml informationXml in informationsXml.Information)
			{
				informationXml.Path = informationXml.PathToFile + "/" + informationXml.Name;
			}
			return informationsXml.Information;
		}
		return informationsXml.Information;
	}
}
	
[XmlRoot("Informations")]
public class InformationsXml
{
	/// <summary>
	/// Each repeated Information element under the Informations root becomes one list entry.
	/// </summary>
	[XmlElement("Information")]
	public List<InformationXml> Information = new List<InformationXml>();
}

[XmlRoot("Information")]
public class InformationXml
{
	[XmlAttribute("type")]
	public string Type;
	[XmlAttribute("pathToFile")]
	public string PathToFile;
	[XmlAttribute("name")]
	public string Name;
	[XmlAttribute("md5")]
	public string md5;
	[XmlAttribute("size")]
	public int Size;
	/// <summary>
	/// Not an XML attribute; the loading methods compute it after deserializing.
	/// </summary>
	public string Path;

}
