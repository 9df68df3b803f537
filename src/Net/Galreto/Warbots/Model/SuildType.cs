using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// LARGE is 0 and SMALL is 1, the reverse of ModelSize's order.
	/// </summary>
	public enum SuildType
	{
		LARGE,
		SMALL
	}
}
