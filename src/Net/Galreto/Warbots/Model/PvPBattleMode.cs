using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Six PvP battle modes, DUEL at 0 through TEAM_FIGHT_2X2 at 5.
	/// </summary>
	public enum PvPBattleMode
	{
		DUEL,
		FREE_FOR_ALL_3,
		FREE_FOR_ALL_4,
		FREE_FOR_ALL_5,
		MOBA,
		TEAM_FIGHT_2X2
	}
}
