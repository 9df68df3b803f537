/*
 * Six aborigine life phases, numbered 0 to 5 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum AborigineLifePhase
	{
		SPWANED,
		РОДЫ,
		АКТИВНАЯ,
		АГОНИЯ,
		ТРУП,
		РОДЫ_ЗАВЕРШЕННЫЕ
	}
}
