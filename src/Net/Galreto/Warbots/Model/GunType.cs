using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Five gun types, numbered 0 to 4 in declared order.
	/// </summary>
	public enum GunType
	{
		РАКЕТНАЯ_УСТАНОВКА,
		ПУЛЕМЕТ,
		ПУШКА,
		ЛУЧЕВОЙ,
		ИНЖЕНЕРНЫЙ
	}
}
