/*
 * Serializes a DOEventDTO into a 27-byte record and reads it back from the same offsets. The
 * record holds a null-flag byte, a nullable-short Kind at +1, a byte Id at +4 and Name at +5.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class DOEventDTOTransformer
    {
        private static readonly ObjectPool<DOEventDTO> ObjectsPool = new ObjectPool<DOEventDTO>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static DOEventDTO ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static DOEventDTO ToObject( byte[] array, int offset )
        {
            // Reading array[offset] throws IndexOutOfRangeException when offset lies outside the
            // array.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 1);
				// A stored number that matches no named DynamicObjectKind member is still cast to
				// the enum; only a null short leaves Kind null.
				obj.Kind = enumTempVal == null ? (DynamicObjectKind?) null : (DynamicObjectKind) enumTempVal;
			}
			obj.Id = Deserializator.ReadByte(array, offset + 4);
			obj.Name = Deserializator.ReadString(array, offset + 5);
            return obj;
        }

        public static void ToArray( DOEventDTO obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			Serializator.WriteShortObject(array, obj.Kind == null ? (short?) null : (short) obj.Kind.Value, offset + 1);
			Serializator.WriteByte(array, obj.Id, offset + 4);
			// Name is limited to 10 characters and reserves 22 bytes, +5 through +26, which is why
			// GetArraySize returns 27.
			Serializator.WriteString(array, obj.Name, offset + 5, 10);
        }

        public static byte[] ToArray( DOEventDTO obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 27;
        }
    }
}
