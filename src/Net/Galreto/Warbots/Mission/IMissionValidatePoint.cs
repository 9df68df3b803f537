/*
 * Two yes/no callbacks: one validates an added visit point, the other answers an operational
 * position request.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Mission
{
	public interface IMissionValidatePoint
	{
		void OnValidateAddVisitPoint(bool result);

		void OnOperationalPositionResponse(bool result);
	}
}
