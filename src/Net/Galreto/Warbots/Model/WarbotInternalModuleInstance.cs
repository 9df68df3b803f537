/*
 * Holds two string identifiers, Id and ModuleId, and has no behaviour.
 */
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Model {
	public class WarbotInternalModuleInstance {
		public string Id;        public string ModuleId;	}
}
