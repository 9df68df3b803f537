/*
 * Reference-type box around one int, so every holder shares and updates it.
 */
namespace Net.Galreto.Warbots.Model
{

	public class MutableInteger
	{
		public int Value;
	}

}
