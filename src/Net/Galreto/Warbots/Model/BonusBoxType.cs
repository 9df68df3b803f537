/*
 * Four bonus box contents: resources, modules, impacts and premium content.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum BonusBoxType
	{
		RESOURCES,
		MODULES,
		IMPACTS,
		PREMIUM_CONTENT
	}
}
