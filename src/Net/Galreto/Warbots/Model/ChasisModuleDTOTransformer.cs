/*
 * Converts ChasisModuleDTO to and from a fixed 187-byte record whose first byte is a null flag, 1
 * for null. Its first 161 bytes use the same offsets as the body module DTO record, followed by
 * four nullable numbers and two nullable enums. ToObject and ToArray list the same offsets in the
 * same order. Changing the size of any field shifts every later offset in both methods and in
 * GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class ChasisModuleDTOTransformer
    {
        /// <summary>
        /// ToObject draws its result from this pool and assigns all eleven fields.
        /// </summary>
        private static readonly ObjectPool<ChasisModuleDTO> ObjectsPool = new ObjectPool<ChasisModuleDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static ChasisModuleDTO ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static ChasisModuleDTO ToObject(byte[] array, int offset)
        {
            // Any flag value other than 1 is treated as a present record.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            ChasisModuleDTO obj = ObjectsPool.Get();
            // Id fills a 102-byte slot (1 to 102) for its 50-character limit.
            obj.Id = Deserializator.ReadString(array, offset + 1);
            obj.InitHitPoints = Deserializator.ReadInteger(array, offset + 103);
            obj.Weight = Deserializator.ReadInteger(array, offset + 107);
            obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 111);
            obj.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 144);
            // The nullable floats and ints each take 5 bytes, at 161, 166, 171 and 176, ending at
            // 180.
            obj.ChasisRotateSpeed = Deserializator.ReadFloatObject(array, offset + 161);
            obj.BodyRotateSpeed = Deserializator.ReadFloatObject(array, offset + 166);
            obj.RoadSpeed = Deserializator.ReadIntegerObject(array, offset + 171);
            obj.LoadLimit = Deserializator.ReadIntegerObject(array, offset + 176);
            {
                // Type is read as a nullable short at 181 and cast to ChasisType only when
                // present.
                short? val = Deserializator.ReadShortObject(array, offset + 181);
                if (val == null)
                    obj.Type = null;
                else obj.Type = (ChasisType)((short)val);
            }
            {
                // Tier, at 184 to 186, is the last slot.
                short? val = Deserializator.ReadShortObject(array, offset + 184);
                if (val == null)
                    obj.Tier = null;
                else obj.Tier = (TierEnum)((short)val);
            }
            return obj;
        }
        public static void ToArray(ChasisModuleDTO obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // A null object writes only the flag, so the field slots keep whatever the buffer
                // held; ToObject ignores them.
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteString(array, obj.Id, offset + 1, 50);
            Serializator.WriteInteger(array, obj.InitHitPoints, offset + 103);
            Serializator.WriteInteger(array, obj.Weight, offset + 107);
            AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 111);
            ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 144);
            Serializator.WriteFloatObject(array, obj.ChasisRotateSpeed, offset + 161);
            Serializator.WriteFloatObject(array, obj.BodyRotateSpeed, offset + 166);
            Serializator.WriteIntegerObject(array, obj.RoadSpeed, offset + 171);
            Serializator.WriteIntegerObject(array, obj.LoadLimit, offset + 176);
            {
                short? val;
                val = null;
                // ChasisType is narrowed to short for storage, and a null Type is written as a
                // null short.
                if (obj.Type != null)
                {
                    ChasisType val1 = (ChasisType)obj.Type;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 181);
            }
            {
                short? val;
                val = null;
                if (obj.Tier != null)
                {
                    TierEnum val1 = (TierEnum)obj.Tier;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 184);
            }
        }
        public static byte[] ToArray(ChasisModuleDTO obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 184 plus 3 bytes for Tier.
            return 187;
        }
    }
}
