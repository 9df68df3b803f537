using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Five mission type kinds; NONE is last at 4, not the default 0.
	/// </summary>
	public enum MissionTypeKind
	{
		СЮЖЕТНАЯ,
		ФАРМИНГОВАЯ,
		PVP,
		TUTORIAL,
		NONE
	}
}
