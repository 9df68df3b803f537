/*
 * Grade definition: optional GradeEnum id, research time, gas, ore and gold costs, and ten
 * NewValue fields that GradeTransformer stores in declared order.
 */
namespace Net.Galreto.Warbots.Model {
	public class Grade {
		public GradeEnum? Id;
		public float ResearchTime;
		public int CostGas;
		public int CostOre;
		public int CostGold;
		public NewValue Dispersion;
		public NewValue Traverse;
		public NewValue MaxAttackDistance;
		public NewValue MinAttackDistance;
		public NewValue RateOfFire;
		public NewValue ViewRange;
		public NewValue ChasisRotateSpeed;
		public NewValue RoadSpeed;
		public NewValue LoadLimit;
		public NewValue BodyRotateSpeed;
	}
}
