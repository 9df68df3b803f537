/*
 * Describes one mission objective: optional objective and resource types, amounts, two type-id
 * strings, a boss count and a set of kill tasks.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionObjectiveDTO
	{
		public MissionObjectiveType? Type;
		public ResourceType? ResourceType;
		public int Amount;
		public string AborigineTypeId;
		public int BossCount;
		public HashSet<MissionKillTaskDTO> KillTasks;
		public string FaunaTypeId;
	}
}
