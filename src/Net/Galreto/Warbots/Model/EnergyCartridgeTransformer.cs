/*
 * Converts an EnergyCartridge to and from a fixed 151-byte record. It writes its own Points first,
 * then the inherited fields, and nests ProduceCost at +134 through ProduceCostTransformer.
 * Nullable integers take 5 bytes each at +115, +120 and +129, and Id takes 102 bytes for up to 50
 * characters. Reading and writing must keep identical offsets; GetArraySize is the ProduceCost
 * start plus the 17 bytes left for it.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class EnergyCartridgeTransformer
    {
        private static readonly ObjectPool<EnergyCartridge> ObjectsPool = new ObjectPool<EnergyCartridge>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static EnergyCartridge ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static EnergyCartridge ToObject( byte[] array, int offset )
        {
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.Points = Deserializator.ReadInteger(array, offset + 1);
			// Id spans +5 to +106, which puts Cooldown at +107.
			obj.Id = Deserializator.ReadString(array, offset + 5);
			obj.Cooldown = Deserializator.ReadInteger(array, offset + 107);
			obj.Level = Deserializator.ReadInteger(array, offset + 111);
			obj.Period = Deserializator.ReadIntegerObject(array, offset + 115);
			obj.Duration = Deserializator.ReadIntegerObject(array, offset + 120);
			obj.ItemsPerWarehouseCell = Deserializator.ReadInteger(array, offset + 125);
			obj.MaxMissionPack = Deserializator.ReadIntegerObject(array, offset + 129);
			// ProduceCostTransformer decodes ProduceCost starting at +134, within the 17 bytes
			// that remain before the record ends at 151.
			obj.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 134);
            return obj;
        }

        public static void ToArray( EnergyCartridge obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			Serializator.WriteInteger(array, obj.Points, offset + 1);
			Serializator.WriteString(array, obj.Id, offset + 5, 50);
			Serializator.WriteInteger(array, obj.Cooldown, offset + 107);
			Serializator.WriteInteger(array, obj.Level, offset + 111);
			// The (int?) casts feed WriteIntegerObject, whose 5-byte slots match the
			// ReadIntegerObject calls at the same offsets in ToObject.
			Serializator.WriteIntegerObject(array, (int?) (obj.Period), offset + 115);
			Serializator.WriteIntegerObject(array, (int?) (obj.Duration), offset + 120);
			Serializator.WriteInteger(array, obj.ItemsPerWarehouseCell, offset + 125);
			Serializator.WriteIntegerObject(array, (int?) (obj.MaxMissionPack), offset + 129);
			ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 134);
        }

        public static byte[] ToArray( EnergyCartridge obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 151;
        }
    }
}
