/*
 * Names a game server and optionally sets its game thread count.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class GameServerConfiguration
	{
		public string Name;		
		public int? GameThreadsCount;
	}
}
