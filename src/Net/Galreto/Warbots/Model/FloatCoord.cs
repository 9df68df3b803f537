/*
 * Holds a two-dimensional point with float X and Y.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
	public class FloatCoord
	{
		public float X;		
		public float Y;
	}
}
