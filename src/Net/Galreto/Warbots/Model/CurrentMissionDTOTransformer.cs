/*
 * Packs a CurrentMissionDTO into a fixed 209-byte record and unpacks it, with each field at a
 * hard-coded offset after a leading null-flag byte. Both directions must keep the same offsets,
 * and GetArraySize must equal the last offset plus that field's width: +205 plus 4 gives 209. The
 * one-argument overloads work at offset 0, and ToArray(obj) fills a buffer taken from ArraysPool.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class CurrentMissionDTOTransformer
    {
        private static readonly ObjectPool<CurrentMissionDTO> ObjectsPool = new ObjectPool<CurrentMissionDTO>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static CurrentMissionDTO ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static CurrentMissionDTO ToObject( byte[] array, int offset )
        {
            // A flag of 1 means the whole record is null and no field bytes are read; any other
            // value is decoded normally.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.ServerHost = Deserializator.ReadString(array, offset + 1);
			// ServerHost is written with a 50-character limit and fills +1 to +102, so the
			// nullable MissionId starts at +103 and takes 9 bytes, ending where MissionTypeId
			// begins at +112.
			obj.MissionId = Deserializator.ReadLongObject(array, offset + 103);
			obj.MissionTypeId = Deserializator.ReadString(array, offset + 112);
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 178);
				// Any short that is read back is cast to MissionTypeKind even if it matches no
				// named member, as C# allows; only a null short leaves the field null.
				obj.MissionTypeKind = enumTempVal == null ? (MissionTypeKind?) null : (MissionTypeKind) enumTempVal;
			}
			obj.MissionLeftTime = Deserializator.ReadInteger(array, offset + 181);
			obj.MissionRate = Deserializator.ReadInteger(array, offset + 185);
			obj.LiveWarbotsCount = Deserializator.ReadInteger(array, offset + 189);
			obj.StartWarbotsCount = Deserializator.ReadInteger(array, offset + 193);
			obj.MissionStartTimestamp = Deserializator.ReadLong(array, offset + 197);
			obj.MissionDuration = Deserializator.ReadInteger(array, offset + 205);
            return obj;
        }

        public static void ToArray( CurrentMissionDTO obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
            Serializator.WriteString( array, obj.ServerHost, offset + 1, 50 );
            Serializator.WriteLongObject( array, obj.MissionId, offset + 103 );
            Serializator.WriteString( array, obj.MissionTypeId, offset + 112, 32 );
			// The enum is narrowed to short to mirror the nullable-short read at +178, whose 3
			// bytes end where MissionLeftTime starts at +181.
			Serializator.WriteShortObject(array, obj.MissionTypeKind == null ? (short?) null : (short) obj.MissionTypeKind.Value, offset + 178);
			Serializator.WriteInteger(array, obj.MissionLeftTime, offset + 181);
			Serializator.WriteInteger(array, obj.MissionRate, offset + 185);
			Serializator.WriteInteger(array, obj.LiveWarbotsCount, offset + 189);
			Serializator.WriteInteger(array, obj.StartWarbotsCount, offset + 193);
			Serializator.WriteLong(array, obj.MissionStartTimestamp, offset + 197);
			Serializator.WriteInteger(array, obj.MissionDuration, offset + 205);
        }

        public static byte[] ToArray( CurrentMissionDTO obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 209;
        }
    }
}
