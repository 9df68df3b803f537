/*
 * Six danger categories, ENEMY_BOT at 0 through OBJECT at 5.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum DangerType
	{
		ENEMY_BOT,
		BOSS,
		SPECIAL,
		CHAMPION,
		NORMAL,
		OBJECT
	}
}
