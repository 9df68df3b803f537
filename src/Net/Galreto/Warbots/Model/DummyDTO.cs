/*
 * Groups five optional enum values, each carried as a nullable short when serialized.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class DummyDTO
	{
		public AborigineLifePhase? StartPhase;		
		public ModuleType? ModuleType;		
		public ImpactType? Impacts;		
		public ItemQuality? Quality;		
		public TierEnum? Tier;
	}
}
