/*
 * Has no fields; its transformer stores only a null flag for it.
 */
namespace Net.Galreto.Warbots.Model {
	
	public class WarbotRentFilterDTO {

	}
}
