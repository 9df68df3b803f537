/*
 * Holds a polygon as a list of points and converts it to and from a fixed 184-byte block. After
 * the null flag come a list flag at +1, a two-byte count at +2, and twenty 9-byte point slots from
 * +4. Each point is written by PointTransformer. The writer caps the list at twenty points, and
 * the reader loops over whatever count is stored.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class Polygon {
        public List<Point> Points;
    }


    public class PolygonTransformer {
        private static readonly ObjectPool<Polygon> ObjectsPool = new ObjectPool<Polygon>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(PolygonTransformer.GetArraySize(), 2);


        public static Polygon ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static Polygon ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            Polygon result = ObjectsPool.Get();

            if (array[offset + 1] == 1) { result.Points = null; }
            else {
                result.Points = new List<Point>();
                // The stored count drives the loop, and blocks written by ToArray hold at most
                // twenty points.
                int usedLengthPoints = Deserializator.ReadShort(array, 0 + offset + 2);
                int offsetTmpPoints = 3;
                for (int i = 0; i < usedLengthPoints; i++) {
                    // Point i starts at offset + 4 + 9 * i. For example, the third point (i = 2)
                    // starts at offset + 22.
                    Point tmpPoints = PointTransformer.ToObject(array, 0 + offset + 1 + offsetTmpPoints);
                    result.Points.Add(tmpPoints);
                    offsetTmpPoints += PointTransformer.GetArraySize();
                }
            }

            return result;
        }

        public static void ToArray(Polygon obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                if (obj.Points == null) { array[offset + 1] = 1; }
                else {
                    array[offset + 1] = 0;
                    // The count is capped at twenty to match the break, so a 25-point polygon
                    // keeps only its first twenty points.
                    Serializator.WriteShort(array, (short)Math.Min(obj.Points.Count, 20), 0 + offset + 2);
                    int offsetTmpPoints = 3;
                    int countTmpPoints = 0;
                    foreach (Point tmpPoints in obj.Points) {
                        PointTransformer.ToArray(tmpPoints, array, 0 + offset + 1 + offsetTmpPoints);
                        offsetTmpPoints += PointTransformer.GetArraySize();
                        countTmpPoints += 1;
                        if (countTmpPoints == 20) { break; }
                    }
                }
            }
        }

        public static byte[] ToArray(Polygon obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 4 header bytes plus 20 points of 9 bytes each gives 184.
        /// </summary>
        public static int GetArraySize() {
            return 184;
        }
    }
}
