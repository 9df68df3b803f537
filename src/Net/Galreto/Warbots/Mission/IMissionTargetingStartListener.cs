/*
 * Callback for a targeting start, given a byte impact id and an int radius.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionTargetingStartListener
	{
		void OnTargetingStart(byte impactId, int radius);
	}
}
