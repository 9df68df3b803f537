/*
 * Mutable module description holding an id, a readiness flag and three nullable sets.
 */
namespace Net.Galreto.Warbots.Model
{

	using System.Collections.Generic;

	public class ModuleInfoDTO
	{
		public string ModuleId;
		public bool ProductionReady;
		public HashSet<Grade> Grades;
		public HashSet<ModuleDependence> ModuleDependencies;
		public HashSet<GradeResearchInfo> GradesResearchInfo;
	}

}
