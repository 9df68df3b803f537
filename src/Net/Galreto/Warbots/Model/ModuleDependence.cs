/*
 * Plain mutable pair of a module id and an optional GradeEnum.
 */
namespace Net.Galreto.Warbots.Model
{

	public class ModuleDependence
	{
		public string ModuleId;
		public GradeEnum? Grade;
	}

}
