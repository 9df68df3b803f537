/*
 * Seven aborigine races, numbered 0 to 6 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum AborigineRace
	{
		ШИСС,
		ВАРАС,
		ЛОНАГ,
		НАСЕКОМОЕ,
		ЖИВОТНЫЕ,
		ГУМАНОИД,
		Нахляд
	}
}
