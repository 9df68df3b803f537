/*
 * Converts ChasisModuleInstance to and from a fixed 360-byte record opened by a null flag byte.
 * The fields follow declaration order, starting with HealthPoints at offset 1, so the two strings
 * come after it rather than first. Every offset in ToObject must match the one in ToArray, and
 * GetArraySize must cover the final Weight slot.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class ChasisModuleInstanceTransformer
    {
        /// <summary>
        /// ToObject takes its instance from this pool and sets all nine fields.
        /// </summary>
        private static readonly ObjectPool<ChasisModuleInstance> ObjectsPool = new ObjectPool<ChasisModuleInstance>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static ChasisModuleInstance ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static ChasisModuleInstance ToObject(byte[] array, int offset)
        {
            // A flag of 1 means null, and reading stops there.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            ChasisModuleInstance obj = ObjectsPool.Get();
            obj.HealthPoints = Deserializator.ReadInteger(array, offset + 1);
            // The Id slot is 202 bytes (5 to 206) for 100 characters, and ModuleId is 102 bytes
            // (207 to 308) for 50.
            obj.Id = Deserializator.ReadString(array, offset + 5);
            obj.ModuleId = Deserializator.ReadString(array, offset + 207);
            // These are plain 4-byte ints at 309 and 313.
            obj.LoadLimit = Deserializator.ReadInteger(array, offset + 309);
            obj.RoadSpeed = Deserializator.ReadInteger(array, offset + 313);
            {
                // Tier and Type are 3-byte nullable shorts at 317 and 320, cast back to their
                // enums only when not null.
                short? val = Deserializator.ReadShortObject(array, offset + 317);
                if (val == null)
                    obj.Tier = null;
                else obj.Tier = (TierEnum)((short)val);
            }
            {
                short? val = Deserializator.ReadShortObject(array, offset + 320);
                if (val == null)
                    obj.Type = null;
                else obj.Type = (ChasisType)((short)val);
            }
            // AttackResistence spans 33 bytes, 323 to 355, and is handled by its own transformer.
            obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 323);
            obj.Weight = Deserializator.ReadInteger(array, offset + 356);
            return obj;
        }
        public static void ToArray(ChasisModuleInstance obj, byte[] array, int offset)
        {
            // A null object writes only the flag byte.
            if (obj == null)
            {
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteInteger(array, obj.HealthPoints, offset + 1);
            Serializator.WriteString(array, obj.Id, offset + 5, 100);
            Serializator.WriteString(array, obj.ModuleId, offset + 207, 50);
            Serializator.WriteInteger(array, obj.LoadLimit, offset + 309);
            Serializator.WriteInteger(array, obj.RoadSpeed, offset + 313);
            {
                short? val;
                val = null;
                // Enum values are cast to short before writing, and null stays null.
                if (obj.Tier != null)
                {
                    TierEnum val1 = (TierEnum)obj.Tier;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 317);
            }
            {
                short? val;
                val = null;
                if (obj.Type != null)
                {
                    ChasisType val1 = (ChasisType)obj.Type;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 320);
            }
            AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 323);
            Serializator.WriteInteger(array, obj.Weight, offset + 356);
        }
        public static byte[] ToArray(ChasisModuleInstance obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 356 plus 4 bytes for Weight.
            return 360;
        }
    }
}
