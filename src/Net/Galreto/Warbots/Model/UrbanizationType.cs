using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Three urbanization levels, numbered 0 to 2 in declared order.
	/// </summary>
	public enum UrbanizationType
	{
		ВЫСОКАЯ,
		СРЕДНЯЯ,
		НИЗКАЯ
	}
}
