/*
 * Converts AwacsInfo to and from a 13-byte record. Byte 0 is the null flag and bytes 1 to 3 hold
 * the state as a nullable short. The position follows from byte 4 and is read and written by
 * FloatCoordTransformer at the same offset in both directions.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class AwacsInfoTransformer
    {
        private static readonly ObjectPool<AwacsInfo> ObjectsPool = new ObjectPool<AwacsInfo>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        #region ToObject
        public static AwacsInfo ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }

        public static AwacsInfo ToObject(byte[] array, int offset)
        {
            // A null flag returns null without taking a pooled object.
            if (array[offset] == 1) {return null;}
            AwacsInfo obj = ObjectsPool.Get();
            {
                // An absent short gives a null State; any other value is cast to AwacsState.
                var tmpstate = Deserializator.ReadShortObject(array, 1 + offset);
                if (!tmpstate.HasValue) {
                    obj.State = null;
                } else {
                    obj.State = (AwacsState)tmpstate.Value;
                }
            }
            // The position starts right after the 3-byte state.
            obj.Position = FloatCoordTransformer.ToObject(array, 4 + offset);
            return obj;
        }
        #endregion ToObject
        #region ToArray
        public static void ToArray(AwacsInfo obj, byte[] array, int offset)
        {
            if (obj != null)
            {
                array[offset] = 0;
                {
                    short? tmpstate = null;
                    if (obj.State != null) {
                        tmpstate = (short)obj.State;
                    }
                    Serializator.WriteShortObject(array, tmpstate, 1 + offset);
                }
                // Any null handling for the position is left to FloatCoordTransformer.
                FloatCoordTransformer.ToArray(obj.Position, array, 4 + offset);
            }
            else
            {
                array[offset] = 1;
            }
        }

        public static byte[] ToArray(AwacsInfo obj)
        {
            byte[] result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }
        #endregion ToArray
        #region GetArraySize
        public static int GetArraySize()
        {
            // 1 flag byte plus 3 bytes for the state plus the 9 bytes left for the position.
            return 13 ;
        }
        #endregion GetArraySize
    }
}
