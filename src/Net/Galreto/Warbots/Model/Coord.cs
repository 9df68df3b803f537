/*
 * An integer X and Y pair; CheckPoint embeds one as its Coord.
 */
namespace Net.Galreto.Warbots.Model
{
    public class Coord
    {
        public int X;
        public int Y;
    }
}
