using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Nine weapon damage kinds, numbered 0 to 8; reordering shifts every later value.
	/// </summary>
	public enum WeaponDamageKind
	{
		КИНЕТИЧЕСКИЙ,
		ФУГАСНЫЙ,
		ОСКОЛОЧНЫЙ,
		ОСКОЛОЧНО_ФУГАСНЫЙ,
		ЛАЗЕРНО_ВЫСОКО_ТЕМПЕРАТУРНЫЙ,
		ВЫСОКО_ТЕМПЕРАТУРНЫЙ,
		НИЗКО_ТЕМПЕРАТУРНЫЙ,
		БРОНЕБОЙНЫЙ,
		ХИМИЧЕСКИЙ
	}
}
