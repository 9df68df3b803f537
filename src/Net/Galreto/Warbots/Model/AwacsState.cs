/*
 * Lists 17 Awacs states, numbered 0 to 16 in declared order.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum AwacsState
	{
		/// <summary>
		/// Value 0, so a default or unset AwacsState reads as ERROR.
		/// </summary>
		ERROR,
		ОПРЕДЕЛЕНИЕ_ЦЕЛИ_И_ТОЧКИ_ВЫСАДКИ,
		ДВИЖЕНИЕ_ПО_МАРШРУТУ,
		НАЧАЛЬНОЕ_ПОСТРОЕНИЕ_МАРШРУТА_К_ЦЕЛИ,
		ОЖИДАНИЕ_НАЧАЛА_ДЕЙСТВИЙ,
		СМЕНА_РЕЖИМА_В_ЗАВИСИМОСТИ_ОТ_ЦЕЛИ,
		ОЖИДАНИЕ_СНЯТИЯ_С_ПАУЗЫ,
		ОПРЕДЕЛЕНИЕ_ЦЕЛИ,
		ОПРЕДЕЛЕНИЕ_ЦЕЛИ_2,
		ПОСТРОЕНИЕ_МАРШРУТА_К_ЦЕЛИ,
		ПОСТРОЕНИЕ_МАРШРУТА_К_ЦЕЛИ2,
		АТАКА_ПРОТИВНИКА,
		ДОБЫЧА,
		ДОБЫЧА_ЦЕЛИ,
		АТАКА_ЦЕЛИ,
		ДВИЖЕНИЕ_К_ОПЕРАТИВНОЙ_ТОЧКЕ,
		АТАКА_ПРОТИВНИКОВ_ОПРЕДЕЛЕННОЙ_СТЕПЕНИ_УГРОЗЫ
	}
}
