/*
 * Converts BodyModuleDTO to and from a fixed 169-byte record. The first byte is a null flag, 1 for
 * null and 0 otherwise, and the fields follow at hard-coded offsets. ToObject and ToArray must
 * list the same offsets, and GetArraySize must equal the end of the last slot.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class BodyModuleDTOTransformer
    {
        /// <summary>
        /// ToObject takes its result from this pool and assigns all seven fields.
        /// </summary>
        private static readonly ObjectPool<BodyModuleDTO> ObjectsPool = new ObjectPool<BodyModuleDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static BodyModuleDTO ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static BodyModuleDTO ToObject(byte[] array, int offset)
        {
            // Any flag value other than 1 is read as a present record.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            BodyModuleDTO obj = ObjectsPool.Get();
            obj.Id = Deserializator.ReadString(array, offset + 1);
            // Id fills bytes 1 to 102, a 102-byte slot for its 50-character limit.
            obj.InitHitPoints = Deserializator.ReadInteger(array, offset + 103);
            obj.Weight = Deserializator.ReadInteger(array, offset + 107);
            // AttackResistence spans bytes 111 to 143 and ProduceCost spans 144 to 160, each
            // through its own transformer.
            obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 111);
            obj.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 144);
            // The nullable float takes 5 bytes, 161 to 165.
            obj.BodyRotateSpeed = Deserializator.ReadFloatObject(array, offset + 161);
            {
                short? val = Deserializator.ReadShortObject(array, offset + 166);
                if (val == null)
                    obj.Tier = null;
                else obj.Tier = (TierEnum)((short)val);
            }
            return obj;
        }
        public static void ToArray(BodyModuleDTO obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // A null object writes only the flag, and the other bytes keep their earlier
                // contents.
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteString(array, obj.Id, offset + 1, 50);
            Serializator.WriteInteger(array, obj.InitHitPoints, offset + 103);
            Serializator.WriteInteger(array, obj.Weight, offset + 107);
            AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 111);
            ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 144);
            Serializator.WriteFloatObject(array, obj.BodyRotateSpeed, offset + 161);
            {
                short? val;
                val = null;
                if (obj.Tier != null)
                {
                    TierEnum val1 = (TierEnum)obj.Tier;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 166);
            }
        }
        public static byte[] ToArray(BodyModuleDTO obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 166 plus the 3-byte Tier slot.
            return 169;
        }
    }
}
