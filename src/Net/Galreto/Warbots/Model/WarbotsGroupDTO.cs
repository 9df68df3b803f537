/*
 * Holds only a group name, stored by WarbotsGroupDTOTransformer in 103 bytes.
 */
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Model {
	public class WarbotsGroupDTO {
		public string Name;	}
}
