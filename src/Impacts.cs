/*
 * Loads impact descriptions once from an XML resource, caches them statically, and hands out
 * localized ImpactDescription objects by id or as a full list. Every public lookup first calls
 * InitImpactDescriptions, which deserializes the file into ImpactsDescriptionsXml on first use.
 * ImpactDescriptionXml keeps both the Russian and the English text and picks one by the context
 * language when it is converted.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public class Impacts {

	public const string IMPACTS_FILE = "Game/Warehouse/impacts";

	/// <summary>
	/// The deserialized file, shared by all calls; it is null until the first lookup and then
	/// reused.
	/// </summary>
	private static ImpactsDescriptionsXml _impactsDescriptionsXml;

	
	/*
	 * returns ImpactDescription by
	 * specified impactId
	 */
	public static ImpactDescription GetImpactDescriptionById(string id){
		InitImpactDescriptions();
		ImpactDescriptionXml xml = _impactsDescriptionsXml.GetDescriptionById(id);
		// An unknown id gives null rather than an exception, and GetIconById passes that null on.
		if (xml == null){
			return null;
        }
        return xml.ToImpactDescription();
    }

	private static void InitImpactDescriptions (){
        // Only the first call reads the file; after that the cache is never reloaded.
        if (_impactsDescriptionsXml == null){
            TextReader reader = SingleStorage.GetPathToFile(IMPACTS_FILE);
            XmlSerializer serializer = new XmlSerializer(typeof(ImpactsDescriptionsXml));
            _impactsDescriptionsXml = serializer.Deserialize(reader) as ImpactsDescriptionsXml;
            reader.Close();
        }
    }

	public static List<ImpactDescription> GetAllImpactDescriptions () {
        InitImpactDescriptions();
        List<ImpactDescription> impacts = new List<ImpactDescription>();
        // Each call builds new ImpactDescription objects, so the language in force at call time
        // decides which text they carry.
        foreach (ImpactDescriptionXml impactDescriptionXml in _impactsDescriptionsXml.impacts){
            impacts.Add(impactDescriptionXml.ToImpactDescription());
        }
        return impacts;
    }

    public static string GetIconById(string id){
        ImpactDescription desc = GetImpactDescriptionById(id);
        if (desc == null){
            return null;
        }
        return desc.Icon;
    }
}

[XmlRoot("impacts")]
public class ImpactsDescriptionsXml{

	/// <summary>
	/// Each repeated impact element under the root becomes one entry in this list, in document
	/// order.
	/// </summary>
	[XmlElement("impact")]
	public List<ImpactDescriptionXml> impacts = new List<ImpactDescriptionXml>();

	/// <summary>
	/// A linear scan that returns the first match, so if an id appears twice the later entry is
	/// never returned.
	/// </summary>
	public ImpactDescriptionXml GetDescriptionById(string id){
		foreach (ImpactDescriptionXml imp in impacts){
			if (imp.Id.Equals(id)){
				return imp;
			}
		}
		return null;
	}
}
	
[XmlRoot("impact")]
public class ImpactDescriptionXml{

	[XmlAttribute("id")]
	public string Id;
    
    [XmlAttribute("type")]
    public ImpactType Type;

	[XmlAttribute("icon")]
    public string Icon;
	
	[XmlElement("ru_name")]
	public string RuName;

	[XmlElement("en_name")]
	public string EnName;

	[XmlElement("ru_description")]
	public string RuDescription;

	[XmlElement("en_description")]
	public string EnDescription;

	public ImpactDescription ToImpactDescription(){
        ImpactDescription description = new ImpactDescription();
        description.Id = Id;
        description.Type = Type;
        // Any language other than Russian takes the English name and description.
        description.Name = Net.Galreto.Warbots.Context.Language == SupportLanguage.Russian ? RuName : EnName;
		description.Description = Net.Galreto.Warbots.Context.Language == SupportLanguage.Russian ? RuDescription : EnDescription;
		description.Icon = Icon;

        return description;
    }
}
