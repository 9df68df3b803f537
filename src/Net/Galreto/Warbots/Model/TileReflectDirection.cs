using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Tile reflection axes: HOROZONTAL at 0 and VERTICAL at 1.
	/// </summary>
	public enum TileReflectDirection
	{
		HOROZONTAL,
		VERTICAL
	}
}
