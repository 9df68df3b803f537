/*
 * RentItem has no fields, so its block is a single byte holding the null flag. ToObject returns an
 * instance from ObjectsPool when that byte is not 1 and returns null when it is. ToArray writes 0
 * for an instance and 1 for null.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class RentItem {
    }


    public class RentItemTransformer {
        private static readonly ObjectPool<RentItem> ObjectsPool = new ObjectPool<RentItem>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(RentItemTransformer.GetArraySize(), 2);


        public static RentItem ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        /// <summary>
        /// There is nothing to read after the flag, so the result is whatever ObjectsPool.Get
        /// returns.
        /// </summary>
        public static RentItem ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            RentItem result = ObjectsPool.Get();

            return result;
        }

        public static void ToArray(RentItem obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
            }
        }

        public static byte[] ToArray(RentItem obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// The block is just the flag byte.
        /// </summary>
        public static int GetArraySize() {
            return 1;
        }
    }
}
