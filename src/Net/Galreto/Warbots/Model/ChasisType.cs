/*
 * Four ChasisType values, numbered 0 to 3 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum ChasisType
	{
		ГУСЕНИЧНЫЕ,
		АНТИГРАВИТАЦИОННЫЕ,
		ШАГОВЫЕ,
		КОЛЕСНЫЕ
	}
}
