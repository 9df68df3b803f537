/*
 * Four dynamic object kinds: COMMON, WARBOT, ABORIGINE and RIG, valued 0 to 3.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum DynamicObjectKind
	{
		COMMON,
		WARBOT,
		ABORIGINE,
		RIG
	}
}
