/*
 * Three mission objective types, numbered 0 to 2 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum MissionObjectiveType
	{
		ЗАЧИСТКА,
		ДОБЫЧА,
		СКРИПТОВОЙ
	}
}
