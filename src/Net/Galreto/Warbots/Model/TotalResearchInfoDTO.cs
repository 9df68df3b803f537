/*
 * Wraps the per-tier research records, which its transformer serializes as six fixed slots.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class TotalResearchInfoDTO
	{
		public TierResearchInfoDTO[] TiersInfo;
		
		public TotalResearchInfoDTO ()
		{}
	}
}
