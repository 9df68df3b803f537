/*
 * Lists 24 mission restriction reasons, covering warbot count and state, resources, four
 * reputation kinds, completion rules and impacts; values run 0 to 23.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum MissionRestrictionType
	{
		/// <summary>
		/// Value 0, so a default MissionRestrictionType reads as MISSION_TYPE_NOT_FOUND.
		/// </summary>
		MISSION_TYPE_NOT_FOUND,
		NOT_ENOUGH_WARBOTS,
		TOO_MUCH_WARBOTS,
		DOES_NOT_COMPLETED_MISSION,
		NO_ARTIFACT,
		NO_MODULE,
		NOT_ENOUGH_GAS,
		NOT_ENOUGH_ORE,
		NOT_ENOUGH_GOLD,
		NOT_ENOUGH_SILVER,
		NOT_ENOUGH_EARTH_CHILDREN_REPUTATION,
		NOT_ENOUGH_KEPLER_REPUTATION,
		NOT_ENOUGH_SPACE_BROTHERS_REPUTATION,
		NOT_ENOUGH_RALENEA_UNION_REPUTATION,
		MISSION_ALREADY_COMPLETED,
		MISSION_PERIOD_RESTRICT,
		WARBOT_IS_INVALID,
		WARBOT_IN_CONSTRUCTION,
		WARBOT_IN_OTHER_MISSION,
		TEST_MISSION,
		NO_MINE_BOTS,
		NOT_ENOUGH_IMPACTS,
		OUT_OF_RATE_RANGE,
		DESTROYED_WARBOT
	}
}
