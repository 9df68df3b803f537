/*
 * Holds two long counters for warehouse cells: total capacity and free cells.
 */
namespace Net.Galreto.Warbots.Model {
	
	public class WarehouseInfoDTO {
		public long CellsCapacity;        public long CellsFree;	}
}
