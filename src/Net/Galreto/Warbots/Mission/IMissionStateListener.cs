/*
 * Callback that is handed a MissionState object through OnMissionState.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionStateListener
	{
		void OnMissionState(MissionState missionState);
	}
}
