/*
 * Ten dynamic object types; NOTHING is 0, so it is the default value.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum DynamicObjectType
	{
		NOTHING,
		WARBOT,
		ABORIGINE,
		RESOURCE_POINT,
		RIG,
		ESCORT,
		GOTO_POINT,
		ZONE,
		BUILDING,
		BOX_SPAWN
	}
}
