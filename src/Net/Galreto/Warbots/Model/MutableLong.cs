/*
 * Reference-type box around one long, so every holder shares and updates it.
 */
namespace Net.Galreto.Warbots.Model
{

	public class MutableLong
	{
		public long Value;
	}

}
