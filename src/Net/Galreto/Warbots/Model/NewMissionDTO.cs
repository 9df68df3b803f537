/*
 * Mutable new-mission request with a type id, optional account id, and bot and impact lists.
 */
namespace Net.Galreto.Warbots.Model
{

	using System.Collections.Generic;

	public class NewMissionDTO
	{
		public string MissionTypeId;
		public long? AccountId;
		public List<GlobalBotInfo> BotsToPlay;
		public List<ImpactInfoDTO> Impacts;
		public string MapIdHint;
		public bool AutoMode;
	}

}
