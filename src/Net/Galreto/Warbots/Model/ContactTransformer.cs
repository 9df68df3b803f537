/*
 * Converts Contact to and from a 135-byte record opened by a null flag. A nullable long Id is
 * followed by two 30-character strings and a bool, at offsets that ToObject and ToArray must
 * share.
 */
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    public class ContactTransformer
    {
        private static readonly ObjectPool<Contact> ObjectsPool = new ObjectPool<Contact>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
        public static Contact ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
        public static Contact ToObject(byte[] array, int offset)
        {
            // A flag of 1 returns null, and any other value reads all four fields.
            bool val1 = array[offset] == 1;
            if (val1) return null;
            Contact obj = ObjectsPool.Get();
            // The nullable long Id spans 9 bytes, 1 to 9.
            obj.Id = Deserializator.ReadLongObject(array, offset + 1);
            // Each string slot is 62 bytes for 30 characters: Nickname at 10 to 71 and Login at 72
            // to 133.
            obj.Nickname = Deserializator.ReadString(array, offset + 10);
            obj.Login = Deserializator.ReadString(array, offset + 72);
            obj.IsIgnored = Deserializator.ReadBoolean(array, offset + 134);
            return obj;
        }
        public static void ToArray(Contact obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                array[offset] = 1;
                return;
            }
            array[offset] = 0;
            Serializator.WriteLongObject(array, obj.Id, offset + 1);
            Serializator.WriteString(array, obj.Nickname, offset + 10, 30);
            Serializator.WriteString(array, obj.Login, offset + 72, 30);
            Serializator.WriteBoolean(array, obj.IsIgnored, offset + 134);
        }
        public static byte[] ToArray(Contact obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
        public static int GetArraySize()
        {
            // 134 plus one byte for IsIgnored.
            return 135;
        }
    }
}
