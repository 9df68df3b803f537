/*
 * Research progress for one grade: id, state, start timestamp and processed time, each optional.
 */
namespace Net.Galreto.Warbots.Model {
	public class GradeResearchInfo {
		public GradeEnum? GradeId;
		public GradeState? State;
		public long? ResearchStartTimestamp;
		public long? ResearchProcessedTime;
	}
}
