/*
 * Plain data holder for mission rewards: eight optional reputation and currency amounts and a set
 * of artifact identifiers, any of which may be null.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionCompleteResultDTO
	{
		public long? ReputationEarthChildren;
		public long? ReputationKepler;
		public long? ReputationSpaceBrothers;
		public long? ReputationRaleneaUnion;
		public long? Gold;
		public long? Silver;
		public long? Gas;
		public long? Ore;
		public HashSet<String50> ArtifactIds;
	}
}
