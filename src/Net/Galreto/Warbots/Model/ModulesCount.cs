/*
 * Mutable tally of module counts, with two nullable sets of per-chassis-type and per-gun-type
 * counts.
 */
namespace Net.Galreto.Warbots.Model
{

	using System.Collections.Generic;

	public class ModulesCount
	{
		public int InternalModulesCount;
		public int ChasisCount;
		public HashSet<ChasisTypeModulesCount> ChasisTypeModulesCount;
		public int BodiesCount;
		public int HandsCount;
		public int ScannersCount;
		public int GunsCount;
		public HashSet<GunTypeModulesCount> GunTypeModulesCount;
		public int ImpactsCount;
		public int ArtifactsCount;
	}

}
