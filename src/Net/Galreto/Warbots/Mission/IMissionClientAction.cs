/*
 * Callback that receives a client action id and a variable, both as strings.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionClientAction
	{
		void OnClientAction(string actionId, string variable);
	}
}
