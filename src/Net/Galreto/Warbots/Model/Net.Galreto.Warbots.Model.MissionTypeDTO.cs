/*
 * Static description of a mission type: id, kind, duration limit, quest giver, map region and
 * urbanization, objectives, rewards and a rate.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionTypeDTO
	{
		public string Id;
		public MissionTypeKind? Kind;
		public int MaxMissionDuration;
		public string QuestGiverId;
		public MapRegionType? Region;
		public UrbanizationType? Urbanization;
		public HashSet<MissionObjectiveDTO> Objectives;
		public MissionCompleteResultDTO CompleteResult;
		public int Rate;
	}
}
