using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Five item quality levels, SIMPLE at 0 up to LEGENDARY at 4.
	/// </summary>
	public enum ItemQuality
	{
		SIMPLE,
		COMMON,
		UNCOMMON,
		RARE,
		LEGENDARY
	}
}
