/*
 * A coordinate paired with an integer pause value.
 */
namespace Net.Galreto.Warbots.Model
{
    public class CheckPoint
    {
        public Coord Coord;
        public int Pause;
    }
}
