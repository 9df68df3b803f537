using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Five tiers, Tier_1 at 0 through Tier_5 at 4, each one below its name.
	/// </summary>
	public enum TierEnum
	{
		Tier_1,
		Tier_2,
		Tier_3,
		Tier_4,
		Tier_5
	}
}
