/*
 * Converts AboDummy to and from a 4-byte record. Byte 0 is a flag, 1 for null and 0 for present,
 * and bytes 1 to 3 hold the nullable danger type as a short object. Objects come from an
 * ObjectPool and whole-record arrays from a ByteArrayPool sized by GetArraySize.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class AboDummyTransformer
    {
        private static readonly ObjectPool<AboDummy> ObjectsPool = new ObjectPool<AboDummy>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        #region ToObject
        public static AboDummy ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }

        public static AboDummy ToObject(byte[] array, int offset)
        {
            // A null flag returns null without taking an object from the pool.
            if (array[offset] == 1) {return null;}
            AboDummy obj = ObjectsPool.Get();
            {
                // An absent short becomes a null DangerType; any other value is cast to the enum.
                var tmpdangerType = Deserializator.ReadShortObject(array, 1 + offset);
                if (!tmpdangerType.HasValue) {
                    obj.DangerType = null;
                } else {
                    obj.DangerType = (DangerType)tmpdangerType.Value;
                }
            }
            return obj;
        }
        #endregion ToObject
        #region ToArray
        /// <summary>
        /// Writes from offset without bounds checks, so the caller must provide at least
        /// GetArraySize bytes from there.
        /// </summary>
        public static void ToArray(AboDummy obj, byte[] array, int offset)
        {
            if (obj != null)
            {
                array[offset] = 0;
                {
                    short? tmpdangerType = null;
                    if (obj.DangerType != null) {
                        tmpdangerType = (short)obj.DangerType;
                    }
                    Serializator.WriteShortObject(array, tmpdangerType, 1 + offset);
                }
            }
            else
            {
                array[offset] = 1;
            }
        }

        /// <summary>
        /// The returned array comes from ArraysPool rather than being newly allocated.
        /// </summary>
        public static byte[] ToArray(AboDummy obj)
        {
            byte[] result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }
        #endregion ToArray
        #region GetArraySize
        public static int GetArraySize()
        {
            // 1 flag byte plus 3 bytes for the nullable short.
            return 4 ;
        }
        #endregion GetArraySize
    }
}
