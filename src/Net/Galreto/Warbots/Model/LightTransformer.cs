/*
 * Converts a Light to and from a 9-byte record: a null flag at byte 0, ShiftX in bytes 1 to 4 and
 * ShiftY in bytes 5 to 8. The offset overloads let the record sit inside a larger array; the
 * one-argument ToArray fills an array taken from ArraysPool.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class LightTransformer
    {
        private static readonly ObjectPool<Light> ObjectsPool = new ObjectPool<Light>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
    
        public static Light ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
    
        public static Light ToObject(byte[] array, int offset)
        {
            // A flag of exactly 1 yields null and nothing more is read; any other flag value reads
            // both floats.
            if (array[offset] == 1)
            {
                return null;
            }
            else
            {
                var result = ObjectsPool.Get();
                result.ShiftX = Deserializator.ReadFloat(array, offset + 1);
                result.ShiftY = Deserializator.ReadFloat(array, offset + 5);
                return result;
            }
        }
    
        public static void ToArray(Light obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // For null only the flag byte is written; the eight float bytes are left as they
                // were.
                array[offset] = 1;
            }
            else
            {
                array[offset] = 0;
                Serializator.WriteFloat(array, obj.ShiftX, offset + 1);
                Serializator.WriteFloat(array, obj.ShiftY, offset + 5);
            }
        }
    
        public static byte[] ToArray(Light obj)
        {
            var array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
    
        public static int GetArraySize()
        {
            return 9;
        }
    }
}
