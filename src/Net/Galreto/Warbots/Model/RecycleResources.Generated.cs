/*
 * Holds ore and gas amounts as longs and converts them to and from a 17-byte block. The block
 * holds a null flag, then ore at +1 and gas at +9, eight bytes each. Ore always comes first and
 * gas second, on both the reading and the writing side.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class RecycleResources {
        public long Ore;
        public long Gas;
    }


    public class RecycleResourcesTransformer {
        private static readonly ObjectPool<RecycleResources> ObjectsPool = new ObjectPool<RecycleResources>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(RecycleResourcesTransformer.GetArraySize(), 2);


        public static RecycleResources ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static RecycleResources ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            RecycleResources result = ObjectsPool.Get();

            // The fields are not nullable, so the record flag is the only presence marker and
            // zeros are written as values.
            result.Ore = Deserializator.ReadLong(array, 0 + offset + 1);
            result.Gas = Deserializator.ReadLong(array, 0 + offset + 9);

            return result;
        }

        public static void ToArray(RecycleResources obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                Serializator.WriteLong(array, obj.Ore, 0 + offset + 1);
                Serializator.WriteLong(array, obj.Gas, 0 + offset + 9);
            }
        }

        public static byte[] ToArray(RecycleResources obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus two 8-byte longs gives 17.
        /// </summary>
        public static int GetArraySize() {
            return 17;
        }
    }
}
