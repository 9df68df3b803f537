/*
 * Converts a DesignedObject to and from a 17-byte record: a null-flag byte, the integer ObjectId
 * at +1, and three floats at +5, +9 and +13. EnvMapTransformer steps through its list by
 * GetArraySize() but places its next field at a fixed +6918, so this size and that offset must
 * change together.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class DesignedObjectTransformer
    {
        private static readonly ObjectPool<DesignedObject> ObjectsPool = new ObjectPool<DesignedObject>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static DesignedObject ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static DesignedObject ToObject( byte[] array, int offset )
        {
            // A null record consists of the flag byte alone; the other 16 bytes are not read.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.ObjectId = Deserializator.ReadInteger(array, offset + 1);
			obj.ShiftX = Deserializator.ReadFloat(array, offset + 5);
			obj.ShiftY = Deserializator.ReadFloat(array, offset + 9);
			obj.RotateAngle = Deserializator.ReadFloat(array, offset + 13);
            return obj;
        }

        public static void ToArray( DesignedObject obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
            Serializator.WriteInteger( array, obj.ObjectId, offset + 1 );
			Serializator.WriteFloat(array, obj.ShiftX, offset + 5);
			Serializator.WriteFloat(array, obj.ShiftY, offset + 9);
			Serializator.WriteFloat(array, obj.RotateAngle, offset + 13);
        }

        public static byte[] ToArray( DesignedObject obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            // 1 flag byte + 4 for ObjectId + 3 × 4 for the floats = 17.
            return 17;
        }
    }
}
