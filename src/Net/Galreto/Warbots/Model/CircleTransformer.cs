/*
 * Converts Circle to and from a 14-byte record: a null flag, the Center span handled by
 * PointTransformer, then the Radius float.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class CircleTransformer
    {
        private static readonly ObjectPool<Circle> ObjectsPool = new ObjectPool<Circle>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static Circle ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static Circle ToObject(byte[] array, int offset)
        {
            // Only 1 means null; any other flag value goes on to read Center and Radius.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            Circle obj = ObjectsPool.Get();
            // Center fills 9 bytes, 1 to 9, which puts Radius at 10.
            obj.Center = PointTransformer.ToObject(array, offset + 1);
            obj.Radius = Deserializator.ReadFloat(array, offset + 10);
            return obj;
        }
        public static void ToArray(Circle obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // A null object writes only this flag byte.
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            PointTransformer.ToArray(obj.Center, array, offset + 1);
            Serializator.WriteFloat(array, obj.Radius, offset + 10);
        }
        public static byte[] ToArray(Circle obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 10 plus 4 bytes for Radius.
            return 14;
        }
    }
}
