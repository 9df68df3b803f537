using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Two resource types, numbered 0 and 1 in declared order.
	/// </summary>
	public enum ResourceType
	{
		ГАЗ,
		РУДА
	}
}
