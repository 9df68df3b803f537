/*
 * Describes a dynamic-object event by an optional kind, a byte id and a name.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class DOEventDTO
	{
		public DynamicObjectKind? Kind;		
		public byte Id;		
		public string Name;
	}
}
