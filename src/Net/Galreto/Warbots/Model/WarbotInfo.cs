/*
 * Plain carrier for a warbot's stats and state, serialized by WarbotInfoTransformer into a
 * 227-byte record.
 */
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Model {
	public class WarbotInfo {
		/// <summary>
		/// Status and GarageIndex are nullable, so the transformer stores them with its nullable
		/// short and int helpers.
		/// </summary>
		public string Name;        public WarbotStatus? Status;        public int? GarageIndex;        public int Hp;        public int CurrentHp;        public int Shield;        public int CurrentShield;        public int RoadSpeed;        public float BodyRotateSpeed;        public int MaxDamage;        public int MaxAttackDistance;        public int MinAttackDistance;        public string FirmwareVersion;        public int ViewRange;        public int Weight;        public int LoadLimit;        public int GeneratorPower;        public int UsedPower;        public bool TeleportActivated;        public int MaxTargetsCount;        public AttackResistence TotalAttackResistence;	}
}
