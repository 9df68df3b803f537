/*
 * Records the outcome of a finished mission: ids, rate, warbot counts, completion, durations and
 * timestamps.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class FinishedMissionDTO
	{
		public long? MissionId;		
		public string MissionTypeId;		
		public int MissionRate;		
		public int WarbotsStart;		
		public int WarbotsSurvived;		
		public bool Completed;		
		public int Duration;		
		public int MaxDuration;		
		public long StartTimestamp;		
		public long FinishedTimestamp;
	}
}
