/*
 * Names three event kinds: navigation, lost connection and leaving a room.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Events
{
	public enum EventType
	{
		NAVIGATION,
		CONNECTION_LOST,
		LEAVE_ROOM
	}
}
