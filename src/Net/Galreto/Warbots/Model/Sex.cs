using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Two values, MALE at 0 and FEMALE at 1.
	/// </summary>
	public enum Sex
	{
		MALE,
		FEMALE
	}
}
