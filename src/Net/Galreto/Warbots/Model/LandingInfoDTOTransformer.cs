/*
 * Converts a LandingInfoDTO to and from a fixed 10-byte record: byte 0 is a null flag and bytes 1
 * to 9 belong to the Point, which PointTransformer reads and writes at offset + 1. The offset
 * overloads let this record sit inside a larger array; the one-argument forms work at offset 0,
 * and writing takes its array from ArraysPool.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class LandingInfoDTOTransformer
    {
        private static readonly ObjectPool<LandingInfoDTO> ObjectsPool = new ObjectPool<LandingInfoDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
    
        public static LandingInfoDTO ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
    
        public static LandingInfoDTO ToObject(byte[] array, int offset)
        {
            // Only a flag of exactly 1 means null, and then the Point bytes are not read; any
            // other value is treated as a present object.
            if (array[offset] == 1)
            {
                return null;
            }
            else
            {
                var result = ObjectsPool.Get();
                result.Point = PointTransformer.ToObject(array, offset + 1);
                return result;
            }
        }
    
        public static void ToArray(LandingInfoDTO obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // For null only the flag byte is written; bytes 1 to 9 keep whatever they held.
                array[offset] = 1;
            }
            else
            {
                array[offset] = 0;
                PointTransformer.ToArray(obj.Point, array, offset + 1);
            }
        }
    
        public static byte[] ToArray(LandingInfoDTO obj)
        {
            var array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
    
        public static int GetArraySize()
        {
            return 10;
        }
    }
}
