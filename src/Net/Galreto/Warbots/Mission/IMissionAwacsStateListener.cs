/*
 * Callback for OnAwacsState, passing a raw byte state and a long account id.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionAwacsStateListener
	{
		void OnAwacsState(byte state, long accountId);
	}
}
