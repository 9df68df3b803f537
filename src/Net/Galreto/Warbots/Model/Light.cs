/*
 * Holds two float shift values, ShiftX and ShiftY.
 */
namespace Net.Galreto.Warbots.Model
{
    public class Light
    {
        public float ShiftX;
        public float ShiftY;
    }
}
