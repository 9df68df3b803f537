/*
 * Two mission callbacks: a failed entry with its message, and a finish.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionEventListener
	{
		void OnErrorMissionEnter(string msg);

		void OnMissionFinished();
	}
}
