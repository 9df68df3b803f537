/*
 * Eight hangar slot banners, OnMission at 0 and None last at 7.
 */
namespace NewHangar
{
	public enum WarbotSlotBanner
	{
		OnMission,
		UnderConstruction,
		Repair,
		SelectOnMission,
		Teleportation,
		Destroyed,
		PVP,
		None
	}
}
