/*
 * Pairs a product id with a chip count and converts them to and from a 111-byte block. The block
 * holds a null flag, then a string slot from +1 to +102 written with a limit argument of 50, then
 * an eight-byte long at +103.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class PremiumChipsProduct {
        public string ProductId;
        public long PremiumChipsCount;
    }


    public class PremiumChipsProductTransformer {
        private static readonly ObjectPool<PremiumChipsProduct> ObjectsPool = new ObjectPool<PremiumChipsProduct>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(PremiumChipsProductTransformer.GetArraySize(), 2);


        public static PremiumChipsProduct ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static PremiumChipsProduct ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            PremiumChipsProduct result = ObjectsPool.Get();

            // The string slot ends just before +103, so it takes 102 bytes. The count follows
            // without a flag because it is a plain long.
            result.ProductId = Deserializator.ReadString(array, 0 + offset + 1);
            result.PremiumChipsCount = Deserializator.ReadLong(array, 0 + offset + 103);

            return result;
        }

        public static void ToArray(PremiumChipsProduct obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                // Reader and writer must use the same string slot start and width, because the
                // long's offset depends on them.
                Serializator.WriteString(array, obj.ProductId, 0 + offset + 1, 50);
                Serializator.WriteLong(array, obj.PremiumChipsCount, 0 + offset + 103);
            }
        }

        public static byte[] ToArray(PremiumChipsProduct obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus a 102-byte string slot plus an 8-byte long gives 111.
        /// </summary>
        public static int GetArraySize() {
            return 111;
        }
    }
}
