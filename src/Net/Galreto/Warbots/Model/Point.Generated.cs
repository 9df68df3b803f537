/*
 * Holds a 2D float point and converts it to and from a 9-byte block: a null flag, then X at +1 and
 * Y at +5 as plain four-byte floats. PolygonTransformer places its points using this transformer's
 * GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class Point {
        public float X;
        public float Y;
    }


    public class PointTransformer {
        private static readonly ObjectPool<Point> ObjectsPool = new ObjectPool<Point>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(PointTransformer.GetArraySize(), 2);


        public static Point ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        /// <summary>
        /// X and Y are not nullable, so there are no per-field flags; the only flag is the record's
        /// own byte at offset.
        /// </summary>
        public static Point ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            Point result = ObjectsPool.Get();

            result.X = Deserializator.ReadFloat(array, 0 + offset + 1);
            result.Y = Deserializator.ReadFloat(array, 0 + offset + 5);

            return result;
        }

        public static void ToArray(Point obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                Serializator.WriteFloat(array, obj.X, 0 + offset + 1);
                Serializator.WriteFloat(array, obj.Y, 0 + offset + 5);
            }
        }

        public static byte[] ToArray(Point obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus two 4-byte floats gives 9.
        /// </summary>
        public static int GetArraySize() {
            return 9;
        }
    }
}
