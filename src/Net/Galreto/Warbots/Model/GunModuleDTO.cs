/*
 * Gun module data: id, hit points, weight, resistance and cost sub-objects, and optional weapon
 * stats, damage kind, gun type and tier.
 */
using System;

namespace Net.Galreto.Warbots.Model {
	public class GunModuleDTO {
		public string Id;
		public int InitHitPoints;
		public int Weight;
		public AttackResistence AttackResistence;
		public ProduceCost ProduceCost;
		public float? Traverse;
		public float? RateOfFire;
		public WeaponDamageKind? DamageKind;
		public int? MaxDamage;
		public int? Dispersion;
		public int? MaxAttackDistance;
		public int? MinAttackDistance;
		public GunType? Type;
		public TierEnum? Tier;
	}
}
