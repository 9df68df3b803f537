/*
 * Converts a FinishedMissionDTO to and from a fixed 113-byte record. After a null-flag byte come a
 * 9-byte nullable MissionId, a 66-byte MissionTypeId, four-byte integers, a one-byte Completed and
 * two eight-byte timestamps. ToArray and ToObject use the same hard-coded offsets, and the
 * one-argument overloads work at offset 0.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class FinishedMissionDTOTransformer
    {
        private static readonly ObjectPool<FinishedMissionDTO> ObjectsPool = new ObjectPool<FinishedMissionDTO>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static FinishedMissionDTO ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static FinishedMissionDTO ToObject( byte[] array, int offset )
        {
            // A flag of 1 means the whole record is null; any other value is decoded field by
            // field.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.MissionId = Deserializator.ReadLongObject(array, offset + 1);
			// MissionTypeId, limited to 32 characters, fills +10 to +75, so MissionRate starts at
			// +76.
			obj.MissionTypeId = Deserializator.ReadString(array, offset + 10);
			obj.MissionRate = Deserializator.ReadInteger(array, offset + 76);
			obj.WarbotsStart = Deserializator.ReadInteger(array, offset + 80);
			obj.WarbotsSurvived = Deserializator.ReadInteger(array, offset + 84);
			// Completed takes a single byte, which is why Duration follows at +89 rather than at a
			// multiple of four.
			obj.Completed = Deserializator.ReadBoolean(array, offset + 88);
			obj.Duration = Deserializator.ReadInteger(array, offset + 89);
			obj.MaxDuration = Deserializator.ReadInteger(array, offset + 93);
			obj.StartTimestamp = Deserializator.ReadLong(array, offset + 97);
			// FinishedTimestamp spans +105 to +112, the last byte of the 113-byte record.
			obj.FinishedTimestamp = Deserializator.ReadLong(array, offset + 105);
            return obj;
        }

        public static void ToArray( FinishedMissionDTO obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			Serializator.WriteLongObject(array, obj.MissionId, offset + 1);
			Serializator.WriteString(array, obj.MissionTypeId, offset + 10, 32);
			Serializator.WriteInteger(array, obj.MissionRate, offset + 76);
			Serializator.WriteInteger(array, obj.WarbotsStart, offset + 80);
			Serializator.WriteInteger(array, obj.WarbotsSurvived, offset + 84);
			Serializator.WriteBoolean(array, obj.Completed, offset + 88);
			Serializator.WriteInteger(array, obj.Duration, offset + 89);
			Serializator.WriteInteger(array, obj.MaxDuration, offset + 93);
			Serializator.WriteLong(array, obj.StartTimestamp, offset + 97);
			Serializator.WriteLong(array, obj.FinishedTimestamp, offset + 105);
        }

        public static byte[] ToArray( FinishedMissionDTO obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 113;
        }
    }
}
