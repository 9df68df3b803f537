/*
 * Serializes a DummyDTO as a 16-byte record: a null-flag byte, then five nullable shorts of 3
 * bytes each at +1, +4, +7, +10 and +13. Each enum is narrowed to short on write and cast back on
 * read, so null survives the round trip, and any short, whether it matches a named member or not,
 * becomes an enum value. ToArray and ToObject must use the same offsets for each field.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class DummyDTOTransformer
    {
        private static readonly ObjectPool<DummyDTO> ObjectsPool = new ObjectPool<DummyDTO>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static DummyDTO ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static DummyDTO ToObject( byte[] array, int offset )
        {
            // Returning early on flag 1 leaves the 15 field bytes unread.
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			{
				// Each brace block has its own scope, so the name enumTempVal can be reused for
				// every field.
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 1);
				obj.StartPhase = enumTempVal == null ? (AborigineLifePhase?) null : (AborigineLifePhase) enumTempVal;
			}
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 4);
				obj.ModuleType = enumTempVal == null ? (ModuleType?) null : (ModuleType) enumTempVal;
			}
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 7);
				obj.Impacts = enumTempVal == null ? (ImpactType?) null : (ImpactType) enumTempVal;
			}
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 10);
				obj.Quality = enumTempVal == null ? (ItemQuality?) null : (ItemQuality) enumTempVal;
			}
			{
				var enumTempVal = Deserializator.ReadShortObject(array, offset + 13);
				obj.Tier = enumTempVal == null ? (TierEnum?) null : (TierEnum) enumTempVal;
			}
            return obj;
        }

        public static void ToArray( DummyDTO obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			// A null enum is passed to WriteShortObject as a null short, and ToObject maps a null
			// from ReadShortObject back to a null field.
			Serializator.WriteShortObject(array, obj.StartPhase == null ? (short?) null : (short) obj.StartPhase.Value, offset + 1);
			Serializator.WriteShortObject(array, obj.ModuleType == null ? (short?) null : (short) obj.ModuleType.Value, offset + 4);
			Serializator.WriteShortObject(array, obj.Impacts == null ? (short?) null : (short) obj.Impacts.Value, offset + 7);
			Serializator.WriteShortObject(array, obj.Quality == null ? (short?) null : (short) obj.Quality.Value, offset + 10);
			Serializator.WriteShortObject(array, obj.Tier == null ? (short?) null : (short) obj.Tier.Value, offset + 13);
        }

        public static byte[] ToArray( DummyDTO obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 16;
        }
    }
}
