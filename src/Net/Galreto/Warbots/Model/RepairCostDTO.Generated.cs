/*
 * Holds five long cost amounts and converts them to and from a 41-byte block. The block holds a
 * null flag, then the costs in declaration order at +1, +9, +17, +25 and +33, eight bytes each.
 * None of the costs is nullable, so a present record always carries all five, zeros included.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class RepairCostDTO {
        public long OnlyNanoBotUnitsCost;
        public long NanoBotUnitsCost;
        public long GoldCost;
        public long OreCost;
        public long GasCost;
    }


    public class RepairCostDTOTransformer {
        private static readonly ObjectPool<RepairCostDTO> ObjectsPool = new ObjectPool<RepairCostDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(RepairCostDTOTransformer.GetArraySize(), 2);


        public static RepairCostDTO ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static RepairCostDTO ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            RepairCostDTO result = ObjectsPool.Get();

            // Each offset is the previous one plus eight, and reader and writer must keep the same
            // order.
            result.OnlyNanoBotUnitsCost = Deserializator.ReadLong(array, 0 + offset + 1);
            result.NanoBotUnitsCost = Deserializator.ReadLong(array, 0 + offset + 9);
            result.GoldCost = Deserializator.ReadLong(array, 0 + offset + 17);
            result.OreCost = Deserializator.ReadLong(array, 0 + offset + 25);
            result.GasCost = Deserializator.ReadLong(array, 0 + offset + 33);

            return result;
        }

        public static void ToArray(RepairCostDTO obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                // The writes follow the same field order and offsets that ToObject reads.
                Serializator.WriteLong(array, obj.OnlyNanoBotUnitsCost, 0 + offset + 1);
                Serializator.WriteLong(array, obj.NanoBotUnitsCost, 0 + offset + 9);
                Serializator.WriteLong(array, obj.GoldCost, 0 + offset + 17);
                Serializator.WriteLong(array, obj.OreCost, 0 + offset + 25);
                Serializator.WriteLong(array, obj.GasCost, 0 + offset + 33);
            }
        }

        public static byte[] ToArray(RepairCostDTO obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus five 8-byte longs gives 41.
        /// </summary>
        public static int GetArraySize() {
            return 41;
        }
    }
}
