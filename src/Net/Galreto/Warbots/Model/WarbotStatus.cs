using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Nine warbot statuses; ON_MISSION is 0, so it is the default value.
	/// </summary>
	public enum WarbotStatus
	{
		ON_MISSION,
		RENT,
		REPAIR,
		UNDER_CONSTRUCTION,
		SELECTED_TO_MISSION,
		TELEPORTATION,
		DESTROYED,
		READY,
		WAIT_FOR_PVP
	}
}
