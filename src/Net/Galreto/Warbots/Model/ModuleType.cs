using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Seven module types, CHASIS at 0 through SHIELD at 6.
	/// </summary>
	public enum ModuleType
	{
		CHASIS,
		BODY,
		SCANNER,
		HAND,
		GUN,
		MINE,
		SHIELD
	}
}
