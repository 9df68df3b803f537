/*
 * Plain mutable record of an impact id with LeftCount and UsedCount counters.
 */
namespace Net.Galreto.Warbots.Model
{

	public class MissionUsedImpactResult
	{
		public string ImpactId;
		public long LeftCount;
		public int UsedCount;
	}

}
