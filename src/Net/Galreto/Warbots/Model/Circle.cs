/*
 * A circle given by a center Point and a float radius.
 */
namespace Net.Galreto.Warbots.Model
{
    public class Circle
    {
        public Point Center;
        public float Radius;
    }
}
