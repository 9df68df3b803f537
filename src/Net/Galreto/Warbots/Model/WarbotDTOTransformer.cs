/*
 * Converts a WarbotDTO to and from a fixed 113-byte record. Byte 0 is a null flag, and the name
 * starts at 1. The account id is at 103 and two booleans sit at 111 and 112. Objects come from an
 * ObjectPool and whole-record arrays from a ByteArrayPool sized by GetArraySize, both created with
 * 2.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
    public class WarbotDTOTransformer
    {

        private static readonly ObjectPool<WarbotDTO> ObjectsPool = new ObjectPool<WarbotDTO>(2);

        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        public static WarbotDTO ToObject (byte[] array)
        {
            return ToObject(array, 0);
        }

        public static WarbotDTO ToObject (byte[] array, int offset)
        {
            // A flag of 1 means null. Any other value is read as a present object.
            if (array[offset] == 1)                return null;

            var item = ObjectsPool.Get();


            // Field offsets must match ToArray exactly. The name has bytes 1–102 and the long has
            // 8 bytes up to 111.
            item.Name = Deserializator.ReadString(array, offset + 1);            item.AccountId = Deserializator.ReadLong(array, offset + 103);            item.IsRentedWarbot = Deserializator.ReadBoolean(array, offset + 111);            item.IsAlienWarbot = Deserializator.ReadBoolean(array, offset + 112);
            return item;
        }

        public static void ToArray(WarbotDTO obj, byte[] array, int offset) {

            if (obj == null) { 
                // For null only the flag byte is written. The rest of the array keeps whatever it
                // held before.
                array[offset] = 1; 
            } else { 
                array[offset] = 0;
                // Name is written with a limit of 50 into its slot ending before byte 103.
                Serializator.WriteString(array, obj.Name, offset + 1, 50);                Serializator.WriteLong(array, obj.AccountId, offset + 103);                Serializator.WriteBoolean(array, obj.IsRentedWarbot, offset + 111);                Serializator.WriteBoolean(array, obj.IsAlienWarbot, offset + 112);
            }
        }

        public static byte[] ToArray(WarbotDTO obj)
        {
            // The array comes from the pool at GetArraySize length and is filled from offset 0.
            byte[] array = ArraysPool.Get();

            ToArray(obj, array, 0);

            return array;
        }

        /// <summary>
        /// 112 for the last boolean plus its one byte gives 113.
        /// </summary>
        public static int GetArraySize()
        {
            return 113;
        }
    }
}
