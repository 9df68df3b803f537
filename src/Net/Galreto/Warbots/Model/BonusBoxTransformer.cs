/*
 * Converts BonusBox to and from a fixed 57-byte record led by a null flag byte. The two nullable
 * enums are stored as nullable shorts, Position is delegated to FloatCoordTransformer, and the
 * four long values follow one after another. ToObject and ToArray share the same offsets, which
 * must stay in step with each other and with GetArraySize.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class BonusBoxTransformer
    {
        /// <summary>
        /// Pool that supplies the instance ToObject fills; each call assigns all ten fields.
        /// </summary>
        private static readonly ObjectPool<BonusBox> ObjectsPool = new ObjectPool<BonusBox>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static BonusBox ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static BonusBox ToObject(byte[] array, int offset)
        {
            // Only 1 means null, and in that case the rest of the record is not read.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            BonusBox obj = ObjectsPool.Get();
            obj.Id = Deserializator.ReadInteger(array, offset + 1);
            {
                // Each nullable enum slot is 3 bytes: Type at 5 to 7 and CreateType at 8 to 10.
                short? val = Deserializator.ReadShortObject(array, offset + 5);
                if (val == null)
                    obj.Type = null;
                else obj.Type = (BonusBoxType)((short)val);
            }
            {
                short? val = Deserializator.ReadShortObject(array, offset + 8);
                if (val == null)
                    obj.CreateType = null;
                else obj.CreateType = (BonusBoxCreateType)((short)val);
            }
            // Position occupies 9 bytes, 11 to 19, which leaves the bool Locked at 20.
            obj.Position = FloatCoordTransformer.ToObject(array, offset + 11);
            obj.Locked = Deserializator.ReadBoolean(array, offset + 20);
            // Each long takes 8 bytes, at 21, 29, 37 and 45, so Rate lands at 53.
            obj.UnlockCost = Deserializator.ReadLong(array, offset + 21);
            obj.Gas = Deserializator.ReadLong(array, offset + 29);
            obj.Ore = Deserializator.ReadLong(array, offset + 37);
            obj.Gold = Deserializator.ReadLong(array, offset + 45);
            obj.Rate = Deserializator.ReadInteger(array, offset + 53);
            return obj;
        }
        public static void ToArray(BonusBox obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteInteger(array, obj.Id, offset + 1);
            {
                short? val;
                val = null;
                // A null Type writes a null short, and a set value is cast to short first.
                if (obj.Type != null)
                {
                    BonusBoxType val1 = (BonusBoxType)obj.Type;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 5);
            }
            {
                short? val;
                val = null;
                if (obj.CreateType != null)
                {
                    BonusBoxCreateType val1 = (BonusBoxCreateType)obj.CreateType;
                    val = (short)val1;
                }
                Serializator.WriteShortObject(array, val, offset + 8);
            }
            FloatCoordTransformer.ToArray(obj.Position, array, offset + 11);
            Serializator.WriteBoolean(array, obj.Locked, offset + 20);
            Serializator.WriteLong(array, obj.UnlockCost, offset + 21);
            Serializator.WriteLong(array, obj.Gas, offset + 29);
            Serializator.WriteLong(array, obj.Ore, offset + 37);
            Serializator.WriteLong(array, obj.Gold, offset + 45);
            Serializator.WriteInteger(array, obj.Rate, offset + 53);
        }
        public static byte[] ToArray(BonusBox obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 53 plus 4 bytes for Rate.
            return 57;
        }
    }
}
