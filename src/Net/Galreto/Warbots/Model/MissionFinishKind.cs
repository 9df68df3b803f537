/*
 * Mission outcome: WIN at 0, LOSE at 1 and DRAW at 2.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum MissionFinishKind
	{
		WIN,
		LOSE,
		DRAW
	}
}
