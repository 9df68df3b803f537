/*
 * Looks up mission titles, icons, descriptions, objectives and quest givers from one XML file. The
 * file is deserialised into a RootXml on the first call of any public method and kept for the
 * process. Built descriptions and givers are cached by id in static dictionaries, while fallback
 * results are created anew on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;


public class MissionDesctiptions
{	
	public static System.Random rnd = new System.Random();
	private const string FILE = "Game/Missions/mission-descriptions";
	private const string NL = "\n";
	
	private static Dictionary<string, Descriptions.MissionTypeDescription> DESCRIPTIONS = new Dictionary<string, Descriptions.MissionTypeDescription>();
	private static Dictionary<string, Descriptions.QuestGiver> GIVERS = new Dictionary<string, Descriptions.QuestGiver>();
	
	private static RootXml Root;

	public static string GetMissionTitle(string missionId)
	{
		InitRoot();
		return Root.GetMissionTitle(missionId);
	}
	
	public static string GetMissionIcon(MissionTypeDTO mission)
	{
		InitRoot();
		return Root.GetMissionIcon(mission.Id);
	}
	
	public static string GetMissionDescription(string missionId){
		InitRoot();
		
		string desc = Root.GetDescription(missionId);
		
		return desc;
	}
	
	public static string GetMissionObjectives(string missionTypeId)
	{
		InitRoot();
		return Root.GetMissionObjectives(missionTypeId);
	}
	
	public static Descriptions.MissionTypeDescription GetMissionDescription(MissionTypeDTO mission)
	{
		InitRoot();
		
		if(DESCRIPTIONS.ContainsKey(mission.Id))
		{
			return DESCRIPTIONS[mission.Id];
		}
		
		GiverXml giv = Root.GetGiver(mission.QuestGiverId);
		// A description is built and cached only when the mission's quest giver exists in the XML;
		// otherwise an uncached entry titled with the mission id is returned.
		if(giv != null)
		{
			string description = string.Empty;
			
			// The text is the description, then three newlines, then the objectives.
			description += Root.GetDescription(mission.Id) + NL;		
			description +=  NL + NL + Root.GetMissionObjectives(mission.Id);
			
			Descriptions.MissionTypeDescription descr = new Descriptions.MissionTypeDescription();
			descr.Id = mission.Id;
			descr.Title = Root.GetMissionTitle(mission.Id);		
			descr.Text = description;
			DESCRIPTIONS.Add(mission.Id, descr);
			return descr;
		}
		return new Descriptions.MissionTypeDescription
			{
				Id = mission.Id,
				Title = mission.Id,
				Text = string.Empty
			};
	}
	
	public static Descriptions.QuestGiver GetQuestGiver(MissionTypeDTO mission)
	{
		InitRoot();
		
		string id = mission.QuestGiverId;	
		// A null giver id, or one missing from the XML, yields a fresh placeholder giver that is
		// not cached.
		if(id == null)
		{
			return new Descriptions.QuestGiver
				{
					Id = "any",
					Name = "J.Doe",
					Faction = "galreto",				
					FactionPosition = "game designer"
				};
		}
		if(GIVERS.ContainsKey(id))
		{
			return GIVERS[id];
		}
		
		GiverXml giv = Root.GetGiver(id);
		if(giv != null)
		{
			Descriptions.QuestGiver giver = new Descriptions.QuestGiver();
			giver.Id = id;
			giver.Name = giv.GetName();
			giver.Age = giv.Age;
			// Faction fields are left empty for givers loaded from the XML.
			giver.Faction = string.Empty;
			giver.FactionPosition = string.Empty;
			GIVERS.Add(id, giver);
			return giver;
		}
		return new Descriptions.QuestGiver
			{
				Id = "any",
				Name = "J.Doe",
				Faction = "galreto",				
				FactionPosition = "game designer"
			};
	}
	
	private static void InitRoot()
	{
		// The file is read and deserialised only while Root is null, and the reader is then
		// closed.
		if(Root == null)
		{
			TextReader stream = SingleStorage.GetPathToFile(FILE);
			XmlSerializer xs = new XmlSerializer(typeof(RootXml));
			Root = xs.Deserialize(stream) as RootXml;
			stream.Close();
		}
	}
}
