using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Whether a new value is ABSOLUTE (0) or RELATIVE (1).
	/// </summary>
	public enum NewValueMode
	{
		ABSOLUTE,
		RELATIVE
	}
}
