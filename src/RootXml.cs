/*
 * Maps a mission XML file holding givers, descriptions, objectives and mission types, and answers
 * text queries by mission type id. Every mission lookup goes through GetMission, which redirects a
 * type with a parent attribute to that parent. As a result, descriptions, objectives, titles and
 * icons come from the parent when it exists. The text classes share TextXml, which picks the
 * Russian or English string from the current language.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

[XmlRoot("root")]
public class RootXml
{
    [XmlElement("giver")]
    public List<GiverXml> GiversData = new List<GiverXml>();

    [XmlElement("description")]
    public List<DescriptionXml> Descriptions = new List<DescriptionXml>();

    [XmlElement("objectives")]
    public List<ObjectiveXML> Objectives = new List<ObjectiveXML>();

    [XmlElement("mission-type")]
    public List<MissionTypeXml> MissionTypes = new List<MissionTypeXml>();

    public GiverXml GetGiver(string id)
    {
        // returns a giver with a particular id 
        foreach (GiverXml giverXML in GiversData)
        {
            // Equals is called on the stored Id, so matching is exact and case-sensitive.
            if (giverXML.Id.Equals(id))
                return giverXML;
        }

        return null;
    }

    public string GetDescription(string missionTypeId)
    {
        MissionTypeXml missionType = GetMission(missionTypeId);

        if (missionType != null)
        {
            // Gathers every description for the resolved type. With three matches, rnd.Next(3)
            // yields 0, 1 or 2, so one is picked at random on each call. The result is an empty
            // string when the type or its descriptions are missing.
            List<DescriptionXml> descriptions = Descriptions.FindAll(d => d.MissionTypeId.Equals(missionType.Id));

            if (descriptions != null && descriptions.Count > 0)
            {
                return descriptions[MissionDesctiptions.rnd.Next(descriptions.Count)].GetText();
            }
        }

        return string.Empty;
    }

    public string GetMissionIcon(string missionTypeId)
    {
        MissionTypeXml missionTypeXml = GetMission(missionTypeId);

        if (missionTypeXml != null)
        {
                return missionTypeXml.Icon;
        }
        return string.Empty;
    }

    public string GetMissionObjectives(string missionTypeId)
    {
        MissionTypeXml missionType = GetMission(missionTypeId);

        if (missionType != null)
        {
            // Only the first objective for the resolved type is used, unlike descriptions.
            ObjectiveXML objective = Objectives.Find(mt => mt.MissionTypeId.Equals(missionType.Id));

            if (objective != null)
            {
                return objective.GetText();
            }
        }

        return string.Empty;
    }

    public string GetMissionTitle(string missionTypeId)
    {
        MissionTypeXml missionTypeXml = GetMission(missionTypeId);
        
        if (missionTypeXml != null)
        {
            return missionTypeXml.GetText();
        }
        // An unknown type falls back to showing its raw id as the title.
        return missionTypeId;
    }

    /// <summary>
    /// Example: if "b" has parent "a" and "a" exists, GetMission("b") returns "a"; if "a" is
    /// missing, "b" itself is returned. Only one level is followed, and null comes back when the id
    /// is unknown.
    /// </summary>
    public MissionTypeXml GetMission(string missionTypeId)
    {
        MissionTypeXml missionTypeXml = MissionTypes.Find(mt => mt.Id.Equals(missionTypeId));

        if((missionTypeXml != null) && (!string.IsNullOrEmpty(missionTypeXml.ParentMission)))
        {
            MissionTypeXml missionType = MissionTypes.Find(mt => mt.Id.Equals(missionTypeXml.ParentMission));

            if(missionType != null)
            {
                return missionType;
            }
        }

        return missionTypeXml;
    }
}

[XmlRoot("giver")]
public class GiverXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("ru_name")]
    public string RuName;

    [XmlAttribute("en_name")]
    public string EnName;

    [XmlAttribute("age")]
    public string Age;

    public string GetName()
    {
        // Russian selects RuName; any other language gets EnName.
        return Net.Galreto.Warbots.Context.Language == SupportLanguage.Russian ? RuName : EnName;
    }

    public string ToString()
    {
        return "GiverXml[id = " + Id + ", ru_name = " + RuName + ", en_name = " + EnName + "]";
    }
}


[XmlRoot]
public class TextXml
{
    [XmlElement("ru")]
    public string Ru;

    [XmlElement("en")]
    public string En;

    public string GetText()
    {
        return Net.Galreto.Warbots.Context.Language == SupportLanguage.Russian ? Ru : En;
    }

    public string ToString()
    {
        // Each language string longer than 10 characters is cut to its first 10 plus "...", so a
        // 14-character text shows as 10 characters and the dots.
        return "ru = " + (Ru.Length > 10 ? Ru.Substring(0, 10) + "..." : Ru) + 
            ", en = " + (En.Length > 10 ? En.Substring(0, 10) + "..." : En);
    }
}

[XmlRoot]
public class SituationXml : TextXml
{
    [XmlAttribute("mission_type_id")]
    public string MissionTypeId;

    public string ToString()
    {
        return "mission_type_id = " + MissionTypeId + base.ToString();
    }
}

[XmlRoot]
public class ObjectiveXML : TextXml
{
    [XmlAttribute("mission_type_id")]
    public string MissionTypeId;

    public string ToString()
    {
        return "mission_type_id = " + MissionTypeId + " " + base.ToString();
    }
}

[XmlRoot]
public class DescriptionXml : TextXml
{
    [XmlAttribute("mission_type_id")]
    public string MissionTypeId;

    public string ToString()
    {
        return "mission_type_id = " + MissionTypeId + " " + base.ToString();
    }
}

[XmlRoot]
public class MissionTypeXml : TextXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("parent")]
    public string ParentMission;

    [XmlAttribute("icon")]
    public string Icon;

    public MissionTypeXml()
    {
        // An absent parent attribute leaves this empty string, which GetMission treats as having
        // no parent.
        this.ParentMission = string.Empty;
    }

    public string ToString()
    {
        return "mission_type_id = " + Id + " " + base.ToString();
    }
}
