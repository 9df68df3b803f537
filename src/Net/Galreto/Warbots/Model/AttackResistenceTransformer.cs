/*
 * Converts AttackResistence to and from a 33-byte record. Byte 0 is the null flag, 1 for null and
 * 0 for present, and the eight int fields follow in declaration order at offsets 1, 5, 9 and so on
 * up to 29. ToObject and ToArray must list the fields in the same order, or values would land in
 * the wrong fields.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class AttackResistenceTransformer
    {
        private static readonly ObjectPool<AttackResistence> ObjectsPool = new ObjectPool<AttackResistence>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        #region ToObject
        public static AttackResistence ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }

        public static AttackResistence ToObject(byte[] array, int offset)
        {
            // A null flag returns null without taking a pooled object.
            if (array[offset] == 1) {return null;}
            AttackResistence obj = ObjectsPool.Get();
            // Field k, counting from 0, is read at 1 + 4k; the sixth field, with k = 5, starts at
            // 21.
            obj.Фугасный = Deserializator.ReadInteger(array, 1 + offset);
            obj.Осколочный = Deserializator.ReadInteger(array, 5 + offset);
            obj.Высокотемпературный = Deserializator.ReadInteger(array, 9 + offset);
            obj.Низкотемпературный = Deserializator.ReadInteger(array, 13 + offset);
            obj.Кинетический = Deserializator.ReadInteger(array, 17 + offset);
            obj.Лазерный_высокотемпературный = Deserializator.ReadInteger(array, 21 + offset);
            obj.Бронебойный = Deserializator.ReadInteger(array, 25 + offset);
            obj.Химический = Deserializator.ReadInteger(array, 29 + offset);
            return obj;
        }
        #endregion ToObject
        #region ToArray
        /// <summary>
        /// Writes without bounds checks, so the caller must provide 33 bytes from offset. When obj
        /// is null, only the flag byte is written.
        /// </summary>
        public static void ToArray(AttackResistence obj, byte[] array, int offset)
        {
            if (obj != null)
            {
                array[offset] = 0;
                Serializator.WriteInteger(array, obj.Фугасный, 1 + offset);
                Serializator.WriteInteger(array, obj.Осколочный, 5 + offset);
                Serializator.WriteInteger(array, obj.Высокотемпературный, 9 + offset);
                Serializator.WriteInteger(array, obj.Низкотемпературный, 13 + offset);
                Serializator.WriteInteger(array, obj.Кинетический, 17 + offset);
                Serializator.WriteInteger(array, obj.Лазерный_высокотемпературный, 21 + offset);
                Serializator.WriteInteger(array, obj.Бронебойный, 25 + offset);
                Serializator.WriteInteger(array, obj.Химический, 29 + offset);
            }
            else
            {
                array[offset] = 1;
            }
        }

        public static byte[] ToArray(AttackResistence obj)
        {
            // The array comes from ArraysPool and is sized by GetArraySize.
            byte[] result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }
        #endregion ToArray
        #region GetArraySize
        public static int GetArraySize()
        {
            // 1 flag byte plus 8 ints of 4 bytes each.
            return 33 ;
        }
        #endregion GetArraySize
    }
}
