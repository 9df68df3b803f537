/*
 * Four map region types, numbered 0 to 3 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum MapRegionType
	{
		ПУСТЫНЯ,
		АРКТИКА,
		ЛЕС,
		ДЖУНГЛИ
	}
}
