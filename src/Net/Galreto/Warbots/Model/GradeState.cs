using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	/// <summary>
	/// Four grade states; UNAVAILABLE is 0 and so is the default value.
	/// </summary>
	public enum GradeState
	{
		UNAVAILABLE,
		AVAILABLE,
		RESEARCHING,
		RESEARCHED
	}
}
