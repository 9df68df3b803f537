/*
 * Supplies localized descriptions of internal modules from an XML document that is deserialized
 * into a static cache on the first lookup. Every public method runs InitInternalModuleDescriptions
 * before touching the cache. It then finds the raw InternalModuleDescriptionsXml entry by id and
 * converts it with ToInternalModuleDescription. Conversion happens on every call, so Name and
 * Description follow the language current at call time, and a language change takes effect on the
 * next lookup without reparsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class InternalModules
{
    public const string INTERNAL_MODULE_FILE = "Game/Information/InternalModules";
    private static InternalModulesDescriptionsXml _impactsDescriptionsXml;

    /// <summary>
    /// Returns null when no entry has the given id.
    /// </summary>
    public static InternalModuleDescription GetInternalModuleDescriptionById(string id)
    {
        InitInternalModuleDescriptions();

        InternalModuleDescriptionsXml descriptions = _impactsDescriptionsXml.GetDescriptionById(id);

        if (descriptions == null)
        {
            return null;
        }
        return descriptions.ToInternalModuleDescription();
    }

    /// <summary>
    /// For an unknown id this logs the id as an error and returns the id itself, so the caller
    /// still has text to display.
    /// </summary>
    public static string GetNameInternalModuleById(string id)
    {
        InternalModuleDescription internalModuleDescription = GetInternalModuleDescriptionById(id);
        if (internalModuleDescription == null)
        {
            Debug.LogError("Id := " + id);
            return id;
        }
        return internalModuleDescription.Name;
    }

    private static void InitInternalModuleDescriptions()
    {
        if (_impactsDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(INTERNAL_MODULE_FILE);
            var serializer = new XmlSerializer(typeof (InternalModulesDescriptionsXml));
            _impactsDescriptionsXml = (InternalModulesDescriptionsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
    }

    /// <summary>
    /// Builds a new list on each call, holding one converted description per entry in document
    /// order.
    /// </summary>
    public static List<InternalModuleDescription> GetAllImpactDescriptions()
    {
        InitInternalModuleDescriptions();

        List<InternalModuleDescription> list = new List<InternalModuleDescription>();
        foreach (InternalModuleDescriptionsXml description in _impactsDescriptionsXml.impacts)
        {
            list.Add(description.ToInternalModuleDescription());
        }
        return list;
    }

    /// <summary>
    /// Returns null for an unknown id, and also when the entry has no icon attribute.
    /// </summary>
    public static string GetIconById(string id)
    {
        InternalModuleDescription description = GetInternalModuleDescriptionById(id);

        if (description == null)
        {
            return null;
        }

        return description.Icon;
    }
}

/// <summary>
/// Class for xml serialization of all InternalModule 
/// </summary>
[XmlRootAttribute("InternalModules")]
public class InternalModulesDescriptionsXml
{
    [XmlElement("InternalModule")]
    public List<InternalModuleDescriptionsXml> impacts = new List<InternalModuleDescriptionsXml>();

    public InternalModuleDescriptionsXml GetDescriptionById(string id)
    {
        foreach (InternalModuleDescriptionsXml operation in impacts)
        {
            // Each entry needs an id attribute, since Equals is called on it. The first exact
            // match in document order wins.
            if (operation.Id.Equals(id))
            {
                return operation;
            }
        }

        return null;
    }
}

/// <summary>
/// Class for xml serialization of description of InternalModule.
/// </summary>
[XmlRootAttribute("InternalModule")]
public class InternalModuleDescriptionsXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("type")]
    public global::InternalModuleType Type;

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

    public InternalModuleDescription ToInternalModuleDescription()
    {
        // Id, Type and Icon are copied unchanged. The Russian name and description are used only
        // when the language is Russian, otherwise the English ones.
        return new InternalModuleDescription
        {
            Id = Id,
            Type = Type,
            Name = Context.Language == SupportLanguage.Russian ? RuName : EnName,
            Description = Context.Language == SupportLanguage.Russian ? RuDescription : EnDescription,
            Icon = Icon
        };
    }
}

/// <summary>
/// Language-resolved result returned to callers, detached from the XML entry it was built from.
/// </summary>
public class InternalModuleDescription
{
    public string Id;
    public string Name;
    public string Icon;
    public string Description;
    public InternalModuleType Type;
}
