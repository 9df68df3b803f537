/*
 * Converts a WarbotInfo to and from a fixed 227-byte record at a given offset. The layout is a
 * null flag, then the name, then nullable status and garage index. Integer stats follow, with one
 * float, a firmware string and a boolean, and the record ends with a nested attack-resistance
 * record. ToObject and ToArray must use identical offsets. Offsets other than 0 let this record
 * sit inside a larger one.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotInfoTransformer {

	 	private static readonly ObjectPool<WarbotInfo> ObjectsPool = new ObjectPool<WarbotInfo>(2);

	    	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarbotInfo ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarbotInfo ToObject (byte[] array, int offset)
		{
			// A flag byte of 1 marks a null record, and nothing after it is read.
			if (array[offset] == 1)        		    return null;

			var item = ObjectsPool.Get();


			item.Name = Deserializator.ReadString(array, offset + 1);			
			// The nullable short uses bytes 103–105. A present value is cast straight to
			// WarbotStatus with no range check, so an unknown number becomes an undeclared enum
			// value.
			short? StatusData = Deserializator.ReadShortObject(array, offset + 103);			if (!StatusData.HasValue) {				item.Status = null;			} else {				item.Status = (Net.Galreto.Warbots.Model.WarbotStatus)StatusData.Value;			}			
			// The nullable int uses bytes 106–110. From here the integers take 4 bytes each: 111,
			// 115, 119 and so on.
			item.GarageIndex = Deserializator.ReadIntegerObject(array, offset + 106);			
			item.Hp = Deserializator.ReadInteger(array, offset + 111);			
			item.CurrentHp = Deserializator.ReadInteger(array, offset + 115);			
			item.Shield = Deserializator.ReadInteger(array, offset + 119);			
			item.CurrentShield = Deserializator.ReadInteger(array, offset + 123);			
			item.RoadSpeed = Deserializator.ReadInteger(array, offset + 127);			
			// The float takes the same 4-byte slot size as the integers around it.
			item.BodyRotateSpeed = Deserializator.ReadFloat(array, offset + 131);			
			item.MaxDamage = Deserializator.ReadInteger(array, offset + 135);			
			item.MaxAttackDistance = Deserializator.ReadInteger(array, offset + 139);			
			item.MinAttackDistance = Deserializator.ReadInteger(array, offset + 143);			
			// FirmwareVersion has bytes 147–168, written with a limit of 10.
			item.FirmwareVersion = Deserializator.ReadString(array, offset + 147);			
			item.ViewRange = Deserializator.ReadInteger(array, offset + 169);			
			item.Weight = Deserializator.ReadInteger(array, offset + 173);			
			item.LoadLimit = Deserializator.ReadInteger(array, offset + 177);			
			item.GeneratorPower = Deserializator.ReadInteger(array, offset + 181);			
			item.UsedPower = Deserializator.ReadInteger(array, offset + 185);			
			// The boolean takes one byte, so the next integer starts at 190 rather than 192.
			item.TeleportActivated = Deserializator.ReadBoolean(array, offset + 189);			
			item.MaxTargetsCount = Deserializator.ReadInteger(array, offset + 190);			
			// The nested record starts at 194, leaving the last 33 bytes of the 227 for it.
			item.TotalAttackResistence = AttackResistenceTransformer.ToObject(array, offset + 194);
			return item;
		}

		public static void ToArray(WarbotInfo obj, byte[] array, int offset) {

			if (obj == null) { 
				// For null only the flag is written, and later bytes of the array are left as they
				// were.
				array[offset] = 1; 
			} else { 
				array[offset] = 0;
				// Status is converted to a short only when present. Otherwise null is passed so
				// the reader gets null back.
				Serializator.WriteString(array, obj.Name, offset + 1, 50);				short? StatusData = null;				if (obj.Status.HasValue) {					
					var Status = obj.Status;					
					StatusData = (short)Status;
				}
				// Name is limited to 50 and FirmwareVersion to 10. These writes mirror the read
				// offsets one for one.
				Serializator.WriteShortObject(array, StatusData, offset + 103);				Serializator.WriteIntegerObject(array, obj.GarageIndex, offset + 106);				Serializator.WriteInteger(array, obj.Hp, offset + 111);				Serializator.WriteInteger(array, obj.CurrentHp, offset + 115);				Serializator.WriteInteger(array, obj.Shield, offset + 119);				Serializator.WriteInteger(array, obj.CurrentShield, offset + 123);				Serializator.WriteInteger(array, obj.RoadSpeed, offset + 127);				Serializator.WriteFloat(array, obj.BodyRotateSpeed, offset + 131);				Serializator.WriteInteger(array, obj.MaxDamage, offset + 135);				Serializator.WriteInteger(array, obj.MaxAttackDistance, offset + 139);				Serializator.WriteInteger(array, obj.MinAttackDistance, offset + 143);				Serializator.WriteString(array, obj.FirmwareVersion, offset + 147, 10);				Serializator.WriteInteger(array, obj.ViewRange, offset + 169);				Serializator.WriteInteger(array, obj.Weight, offset + 173);				Serializator.WriteInteger(array, obj.LoadLimit, offset + 177);				Serializator.WriteInteger(array, obj.GeneratorPower, offset + 181);				Serializator.WriteInteger(array, obj.UsedPower, offset + 185);				Serializator.WriteBoolean(array, obj.TeleportActivated, offset + 189);				Serializator.WriteInteger(array, obj.MaxTargetsCount, offset + 190);				AttackResistenceTransformer.ToArray(obj.TotalAttackResistence, array, offset + 194);
			}
		}

		public static byte[] ToArray(WarbotInfo obj) 
		{
			// The array comes from the pool at GetArraySize length and is filled from offset 0.
			byte[] array = ArraysPool.Get();

			ToArray(obj, array, 0);

			return array;
		}

		/// <summary>
		/// Must equal the nested record's start at 194 plus its size. Callers use it to size and
		/// step through arrays.
		/// </summary>
		public static int GetArraySize()
		{
			return 227;
		}
	}
}
