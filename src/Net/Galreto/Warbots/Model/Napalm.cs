/*
 * Impact description adding radius, damage and an optional damage kind to ImpactDesc.
 */
namespace Net.Galreto.Warbots.Model
{

	public class Napalm : ImpactDesc
	{
		public int Radius;
		public int Damage;
		public WeaponDamageKind? DamageKind;
	}

}
