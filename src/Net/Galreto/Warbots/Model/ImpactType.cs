using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Two impact types: NAPALM at 0 and ENERGY_CARTRIDGE at 1.
	/// </summary>
	public enum ImpactType
	{
		NAPALM,
		ENERGY_CARTRIDGE
	}
}
