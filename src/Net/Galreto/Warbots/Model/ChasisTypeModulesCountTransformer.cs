/*
 * Converts ChasisTypeModulesCount to and from an 8-byte record: a null flag, a 3-byte nullable
 * short for Type at offset 1, and Count at offset 4. ToObject and ToArray must use matching
 * offsets.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class ChasisTypeModulesCountTransformer
    {
        private static readonly ObjectPool<ChasisTypeModulesCount> ObjectsPool = new ObjectPool<ChasisTypeModulesCount>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static ChasisTypeModulesCount ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static ChasisTypeModulesCount ToObject(byte[] array, int offset)
        {
            // Only 1 marks null, and in that case neither field is read.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            ChasisTypeModulesCount obj = ObjectsPool.Get();
            {
                // A null short leaves Type null; otherwise it is cast to ChasisType.
                short? val = Deserializator.ReadShortObject(array, offset + 1);
                if (val == null)
                    obj.Type = null;
                else obj.Type = (ChasisType)((short)val);
            }
            obj.Count = Deserializator.ReadInteger(array, offset + 4);
            return obj;
        }
        public static void ToArray(ChasisTypeModulesCount obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            {
                short? val;
                val = null;
                // A set Type is cast to short, and a null Type writes a null short.
                if (obj.Type != null)
                {
                    ChasisType val1 = (ChasisType)obj.Type;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 1);
            }
            Serializator.WriteInteger(array, obj.Count, offset + 4);
        }
        public static byte[] ToArray(ChasisTypeModulesCount obj)
        {
            // The returned buffer comes from ArraysPool, which was created with GetArraySize() as
            // its size.
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // Count's slot runs from byte 4 to byte 7.
            return 8;
        }
    }
}
