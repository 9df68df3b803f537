/*
 * Full outcome of one mission: identifiers, PvP mode, the mission type and its details, a
 * completion flag, per-account results, star scoring coefficients, points, and start and finish
 * timestamps.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionResult
	{
		public long MissionId;
		public long OwnerAccountId;
		public PvPBattleMode? PvpMode;
		public string MissionTypeId;
		public MissionTypeDTO MissionTypeInfo;
		public int MissionDuration;
		public bool Completed;
		public HashSet<MissionAccountResult> AccountResults;
		public int Stars;
		public long MaxPoints;
		public long Points;
		public int PveRate;
		public float Star1coef;
		public float Star2coef;
		public float Star3coef;
		public long StartTimestamp;
		public long FinishTimestamp;
	}
}
