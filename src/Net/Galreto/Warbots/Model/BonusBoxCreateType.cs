/*
 * Three ways a bonus box is created: mission start spawn, aborigine drop, daily bonus.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum BonusBoxCreateType
	{
		MISSION_START_SPAWN,
		ABORIGINE_DROP,
		DAILY_BONUS
	}
}
