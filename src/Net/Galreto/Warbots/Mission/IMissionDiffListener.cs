/*
 * Callback that is handed a MissionDiff object through OnMissionDiff.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionDiffListener
	{
		void OnMissionDiff(MissionDiff missionDiff);
	}
}
