/*
 * Holds an optional mode and an optional float and converts them to and from a 9-byte block. The
 * block has a null flag, then a nullable short slot at +1 for the mode and a nullable float slot
 * at +4. The mode enum travels as its short value and is cast back on read.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model {
    public class NewValue {
        public NewValueMode? Mode;
        public float? Value;
    }


    public class NewValueTransformer {
        private static readonly ObjectPool<NewValue> ObjectsPool = new ObjectPool<NewValue>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(NewValueTransformer.GetArraySize(), 2);


        public static NewValue ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static NewValue ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            NewValue result = ObjectsPool.Get();

            // The mode slot spans +1 to +3, and the float slot that follows at +4 runs to the end
            // of the block.
            result.Mode = (NewValueMode?)Deserializator.ReadShortObject(array, 0 + offset + 1);
            result.Value = Deserializator.ReadFloatObject(array, 0 + offset + 4);

            return result;
        }

        public static void ToArray(NewValue obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                // The enum is written as short?, and ToObject casts it back, so both sides must
                // keep the same enum numbering.
                Serializator.WriteShortObject(array, (short?)obj.Mode, 0 + offset + 1);
                Serializator.WriteFloatObject(array, obj.Value, 0 + offset + 4);
            }
        }

        public static byte[] ToArray(NewValue obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// 1 flag byte plus a 3-byte mode slot plus a 5-byte value slot gives 9.
        /// </summary>
        public static int GetArraySize() {
            return 9;
        }
    }
}
