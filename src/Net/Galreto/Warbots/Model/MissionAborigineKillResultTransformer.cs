/*
 * Converts a MissionAborigineKillResult to and from a fixed 107-byte record: a null flag at byte
 * 0, AborigineTypeId in the 102 bytes from 1 to 102, and Count in the four bytes from 103 to 106.
 * MissionAccountResultTransformer stores up to ten of these back to back with a stride of 107, so
 * this size fixes its slot spacing.
 */
using System;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    
    public class MissionAborigineKillResultTransformer
    {
        private static readonly ObjectPool<MissionAborigineKillResult> ObjectsPool = new ObjectPool<MissionAborigineKillResult>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
    
        public static MissionAborigineKillResult ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
    
        public static MissionAborigineKillResult ToObject(byte[] array, int offset)
        {
            if (array[offset] == 1)
            {
                return null;
            }
            else
            {
                var result = ObjectsPool.Get();
                result.AborigineTypeId = Deserializator.ReadString(array, offset + 1);
                result.Count = Deserializator.ReadInteger(array, offset + 103);
                return result;
            }
        }
    
        public static void ToArray(MissionAborigineKillResult obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                array[offset] = 1;
            }
            else
            {
                array[offset] = 0;
                // The string is written with 50 as its last argument into an area the layout sizes
                // at 102 bytes, so Count at offset + 103 never moves with the string's length.
                Serializator.WriteString(array, obj.AborigineTypeId, offset + 1, 50);
                Serializator.WriteInteger(array, obj.Count, offset + 103);
            }
        }
    
        public static byte[] ToArray(MissionAborigineKillResult obj)
        {
            var array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
    
        public static int GetArraySize()
        {
            return 107;
        }
    }
}
