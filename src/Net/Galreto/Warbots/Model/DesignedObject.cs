/*
 * Places one object on a map by id, X and Y shift, and rotation angle.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class DesignedObject
    {
        public int ObjectId;
        public float ShiftX;       
        public float ShiftY;        
        public float RotateAngle;
    }
}
