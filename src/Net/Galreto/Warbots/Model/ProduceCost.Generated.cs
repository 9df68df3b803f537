/*
 * Holds four integer resource amounts and converts them to and from a 17-byte block. The block
 * holds a null flag, then gas, ore, silver and gold as four-byte integers at +1, +5, +9 and +13.
 * The reader and writer list the fields in the same order, and changing an offset on only one side
 * would mix up the resources.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class ProduceCost {
        public int Gas;
        public int Ore;
        public int Silver;
        public int Gold;
    }


    public class ProduceCostTransformer {
        private static readonly ObjectPool<ProduceCost> ObjectsPool = new ObjectPool<ProduceCost>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(ProduceCostTransformer.GetArraySize(), 2);


        public static ProduceCost ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static ProduceCost ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            ProduceCost result = ObjectsPool.Get();

            // The fields are not nullable, so only the record flag can mark absence; a present
            // record always carries all four values, zeros included.
            result.Gas = Deserializator.ReadInteger(array, 0 + offset + 1);
            result.Ore = Deserializator.ReadInteger(array, 0 + offset + 5);
            result.Silver = Deserializator.ReadInteger(array, 0 + offset + 9);
            result.Gold = Deserializator.ReadInteger(array, 0 + offset + 13);

            return result;
        }

        public static void ToArray(ProduceCost obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                // Each offset is the previous one plus four, in the same order ToObject reads
                // them.
                Serializator.WriteInteger(array, obj.Gas, 0 + offset + 1);
                Serializator.WriteInteger(array, obj.Ore, 0 + offset + 5);
                Serializator.WriteInteger(array, obj.Silver, 0 + offset + 9);
                Serializator.WriteInteger(array, obj.Gold, 0 + offset + 13);
            }
        }

        public static byte[] ToArray(ProduceCost obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus four 4-byte integers gives 17.
        /// </summary>
        public static int GetArraySize() {
            return 17;
        }
    }
}
