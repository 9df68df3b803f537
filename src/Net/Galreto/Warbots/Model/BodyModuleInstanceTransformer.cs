/*
 * Converts BodyModuleInstance to and from a fixed 366-byte record that opens with a null flag
 * byte. The fields sit at hard-coded offsets in declaration order, and ToObject and ToArray must
 * agree on every offset. GetArraySize marks the end of the last slot. Unlike the DTO layout,
 * BodyRotateSpeed is a plain 4-byte float here, and Tier sits between Weight and AttackResistence.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class BodyModuleInstanceTransformer
    {
        /// <summary>
        /// ToObject returns an instance from this pool after assigning all eleven fields.
        /// </summary>
        private static readonly ObjectPool<BodyModuleInstance> ObjectsPool = new ObjectPool<BodyModuleInstance>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static BodyModuleInstance ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static BodyModuleInstance ToObject(byte[] array, int offset)
        {
            // A flag of 1 returns null before any field is read, and any other value continues.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            BodyModuleInstance obj = ObjectsPool.Get();
            obj.Id = Deserializator.ReadString(array, offset + 1);
            // Id takes a 202-byte slot for its 100-character limit (1 to 202), and ModuleId takes
            // 102 bytes for 50 characters, ending at 304.
            obj.ModuleId = Deserializator.ReadString(array, offset + 203);
            // The bool takes one byte at 305, followed by a 4-byte float and ints at 306, 310 and
            // 314.
            obj.TeleportActivated = Deserializator.ReadBoolean(array, offset + 305);
            obj.BodyRotateSpeed = Deserializator.ReadFloat(array, offset + 306);
            obj.GeneratePower = Deserializator.ReadInteger(array, offset + 310);
            obj.Weight = Deserializator.ReadInteger(array, offset + 314);
            {
                // Tier uses 3 bytes, 318 to 320, so AttackResistence starts at 321 and spans 33
                // bytes up to 353.
                short? val = Deserializator.ReadShortObject(array, offset + 318);
                if (val == null)
                    obj.Tier = null;
                else obj.Tier = (TierEnum)((short)val);
            }
            obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 321);
            obj.TeleportPower = Deserializator.ReadInteger(array, offset + 354);
            obj.MaxInternalModulesCount = Deserializator.ReadInteger(array, offset + 358);
            obj.HealthPoints = Deserializator.ReadInteger(array, offset + 362);
            return obj;
        }
        public static void ToArray(BodyModuleInstance obj, byte[] array, int offset)
        {
            // A null object writes only the flag, and the other bytes keep their earlier contents.
            if (obj == null)
            {
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteString(array, obj.Id, offset + 1, 100);
            Serializator.WriteString(array, obj.ModuleId, offset + 203, 50);
            Serializator.WriteBoolean(array, obj.TeleportActivated, offset + 305);
            Serializator.WriteFloat(array, obj.BodyRotateSpeed, offset + 306);
            Serializator.WriteInteger(array, obj.GeneratePower, offset + 310);
            Serializator.WriteInteger(array, obj.Weight, offset + 314);
            {
                short? val;
                val = null;
                if (obj.Tier != null)
                {
                    TierEnum val1 = (TierEnum)obj.Tier;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 318);
            }
            AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 321);
            Serializator.WriteInteger(array, obj.TeleportPower, offset + 354);
            Serializator.WriteInteger(array, obj.MaxInternalModulesCount, offset + 358);
            Serializator.WriteInteger(array, obj.HealthPoints, offset + 362);
        }
        public static byte[] ToArray(BodyModuleInstance obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 362 plus 4 bytes for HealthPoints.
            return 366;
        }
    }
}
