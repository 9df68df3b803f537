/*
 * Two model sizes, SMALL at 0 and BIG at 1.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Information
{
	public enum ModelSize
	{
		SMALL,
		BIG
	}
}
