/*
 * Converts CheckPoint to and from a 14-byte record: a null flag, the Coord span handed to
 * CoordTransformer, then Pause.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class CheckPointTransformer
    {
        private static readonly ObjectPool<CheckPoint> ObjectsPool = new ObjectPool<CheckPoint>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static CheckPoint ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static CheckPoint ToObject(byte[] array, int offset)
        {
            // A flag of 1 returns null without reading Coord or Pause.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            CheckPoint obj = ObjectsPool.Get();
            // Coord occupies 9 bytes, 1 to 9, so Pause starts at 10.
            obj.Coord = CoordTransformer.ToObject(array, offset + 1);
            obj.Pause = Deserializator.ReadInteger(array, offset + 10);
            return obj;
        }
        public static void ToArray(CheckPoint obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // A null object writes only the flag byte.
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            CoordTransformer.ToArray(obj.Coord, array, offset + 1);
            Serializator.WriteInteger(array, obj.Pause, offset + 10);
        }
        public static byte[] ToArray(CheckPoint obj)
        {
            // The buffer comes from ArraysPool, sized by GetArraySize().
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 10 plus 4 bytes for Pause.
            return 14;
        }
    }
}
