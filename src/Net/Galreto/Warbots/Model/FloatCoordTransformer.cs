/*
 * Mirrors the Coord record for floats: a 9-byte layout of a null-flag byte, then X and Y as floats
 * at +1 and +5. ToObject reads what ToArray wrote at the same offset; the one-argument overloads
 * use offset 0, and ToArray(obj) takes its buffer from ArraysPool.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class FloatCoordTransformer
    {
        private static readonly ObjectPool<FloatCoord> ObjectsPool = new ObjectPool<FloatCoord>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static FloatCoord ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static FloatCoord ToObject( byte[] array, int offset )
        {
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.X = Deserializator.ReadFloat(array, offset + 1);
			obj.Y = Deserializator.ReadFloat(array, offset + 5);
            return obj;
        }

        public static void ToArray( FloatCoord obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			Serializator.WriteFloat(array, obj.X, offset + 1);
			Serializator.WriteFloat(array, obj.Y, offset + 5);
        }

        public static byte[] ToArray( FloatCoord obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            // 1 flag byte + 4 for X + 4 for Y = 9.
            return 9;
        }
    }
}
