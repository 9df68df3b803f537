/*
 * Carries a path as a list of float coordinates and converts it to and from a fixed 1804-byte
 * block. After the record's null flag come a list flag at +1, a two-byte count at +2, and up to
 * 200 coordinate slots from +4. Each coordinate is encoded by FloatCoordTransformer. The writer
 * caps the list at 200 and the reader loops over the stored count, so steps past the 200th are not
 * kept.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class Path {
        public List<FloatCoord> Steps;
    }


    public class PathTransformer {
        private static readonly ObjectPool<Path> ObjectsPool = new ObjectPool<Path>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(PathTransformer.GetArraySize(), 2);


        public static Path ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static Path ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            Path result = ObjectsPool.Get();

            if (array[offset + 1] == 1) { result.Steps = null; }
            else {
                result.Steps = new List<FloatCoord>();
                // The stored count drives the loop, and ToArray never stores more than 200.
                int usedLengthSteps = Deserializator.ReadShort(array, 0 + offset + 2);
                int offsetTmpSteps = 3;
                for (int i = 0; i < usedLengthSteps; i++) {
                    // Step i is at offset + 4 + i * FloatCoordTransformer.GetArraySize(), because
                    // the 3 skips the list flag and the count.
                    FloatCoord tmpSteps = FloatCoordTransformer.ToObject(array, 0 + offset + 1 + offsetTmpSteps);
                    result.Steps.Add(tmpSteps);
                    offsetTmpSteps += FloatCoordTransformer.GetArraySize();
                }
            }

            return result;
        }

        public static void ToArray(Path obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                if (obj.Steps == null) { array[offset + 1] = 1; }
                else {
                    array[offset + 1] = 0;
                    // The count is capped at 200 to match the break. For example, a 250-step path
                    // stores count 200 and keeps its first 200 steps.
                    Serializator.WriteShort(array, (short)Math.Min(obj.Steps.Count, 200), 0 + offset + 2);
                    int offsetTmpSteps = 3;
                    int countTmpSteps = 0;
                    foreach (FloatCoord tmpSteps in obj.Steps) {
                        FloatCoordTransformer.ToArray(tmpSteps, array, 0 + offset + 1 + offsetTmpSteps);
                        offsetTmpSteps += FloatCoordTransformer.GetArraySize();
                        countTmpSteps += 1;
                        if (countTmpSteps == 200) { break; }
                    }
                }
            }
        }

        public static byte[] ToArray(Path obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// After 4 header bytes, 1800 bytes remain for 200 coordinate slots, which is 9 bytes each.
        /// </summary>
        public static int GetArraySize() {
            return 1804;
        }
    }
}
