/*
 * Converts a Coord to and from a fixed 9-byte record: a null-flag byte, then X and Y as integers
 * at +1 and +5. ToArray writes the same layout that ToObject reads back at the same offset, and
 * the one-argument overloads use offset 0, with ToArray(obj) taking its buffer from ArraysPool.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class CoordTransformer
    {
        private static readonly ObjectPool<Coord> ObjectsPool = new ObjectPool<Coord>( 2 );
        /// <summary>
        /// GetArraySize is a static method that returns a constant, so calling it from this static
        /// initializer works no matter which order the fields are initialized in.
        /// </summary>
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static Coord ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static Coord ToObject( byte[] array, int offset )
        {
            // Only the value 1 marks a null Coord; any other flag byte is decoded as a present
            // object.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.X = Deserializator.ReadInteger(array, offset + 1);
			obj.Y = Deserializator.ReadInteger(array, offset + 5);
            return obj;
        }

        public static void ToArray( Coord obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
            Serializator.WriteInteger( array, obj.X, offset + 1 );
            Serializator.WriteInteger( array, obj.Y, offset + 5 );
        }

        public static byte[] ToArray( Coord obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 9;
        }
    }
}
