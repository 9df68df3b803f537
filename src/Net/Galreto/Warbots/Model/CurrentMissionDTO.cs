/*
 * Holds the state of a running mission as plain public fields; MissionId and MissionTypeKind may
 * be null, and the serialized form keeps those nulls.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class CurrentMissionDTO
	{
		public string ServerHost;		
		public long? MissionId;		
		public string MissionTypeId;		
		public MissionTypeKind? MissionTypeKind;		
		public int MissionLeftTime;		
		public int MissionRate;		
		public int LiveWarbotsCount;		
		public int StartWarbotsCount;		
		public long MissionStartTimestamp;		
		public int MissionDuration;
	}
}
