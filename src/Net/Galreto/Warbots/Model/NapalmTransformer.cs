/*
 * Converts Napalm to and from a 158-byte record that puts the fields Napalm declares first and the
 * inherited fields after them, ending with a nested ProduceCost record. ToObject and ToArray must
 * list the fields in the same order and at the same offsets. The ProduceCost slot from 141 to 157
 * must match ProduceCostTransformer's record size.
 */
namespace Net.Galreto.Warbots.Model
{
	using Net.Galreto.Warbots.Serialization;

	public class NapalmTransformer
	{
		private static readonly ObjectPool<Napalm> ObjectsPool = new ObjectPool<Napalm>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static Napalm ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static Napalm ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			Napalm obj = ObjectsPool.Get();
			obj.Radius = Deserializator.ReadInteger(array, offset + 1);
			obj.Damage = Deserializator.ReadInteger(array, offset + 5);
			// DamageKind is a three-byte nullable short at 9 to 11, so the inherited Id starts at
			// 12.
			short? damageKindDeserializedValue = Deserializator.ReadShortObject(array, offset + 9);
			if (damageKindDeserializedValue == null)
			{
				obj.DamageKind = null;
			}
			else
			{
				obj.DamageKind = (WeaponDamageKind) damageKindDeserializedValue.Value;
			}
			// The fields from here on are not declared in Napalm and come from its base type, and
			// Id's 102-byte slot ends at 113.
			obj.Id = Deserializator.ReadString(array, offset + 12);
			obj.Cooldown = Deserializator.ReadInteger(array, offset + 114);
			obj.Level = Deserializator.ReadInteger(array, offset + 118);
			// Nullable ints take five bytes, so Period spans 122 to 126 and Duration 127 to 131.
			// The plain int follows at 132, and MaxMissionPack is nullable again at 136 to 140.
			obj.Period = Deserializator.ReadIntegerObject(array, offset + 122);
			obj.Duration = Deserializator.ReadIntegerObject(array, offset + 127);
			obj.ItemsPerWarehouseCell = Deserializator.ReadInteger(array, offset + 132);
			obj.MaxMissionPack = Deserializator.ReadIntegerObject(array, offset + 136);
			obj.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 141);
			return obj;
		}

		/// <summary>
		/// A null obj writes only the flag byte at offset. Otherwise the nested ProduceCost is
		/// written last, at offset + 141.
		/// </summary>
		public static void ToArray(Napalm obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteInteger(array, obj.Radius, offset + 1);
				Serializator.WriteInteger(array, obj.Damage, offset + 5);
				short? damageKindSerializableValue = null;
				if (obj.DamageKind != null)
				{
					WeaponDamageKind damageKindNotNullableValue = (WeaponDamageKind) obj.DamageKind;
					damageKindSerializableValue = (short) damageKindNotNullableValue;
				}
				Serializator.WriteShortObject(array, damageKindSerializableValue, offset + 9);
				Serializator.WriteString(array, obj.Id, offset + 12, 50);
				Serializator.WriteInteger(array, obj.Cooldown, offset + 114);
				Serializator.WriteInteger(array, obj.Level, offset + 118);
				Serializator.WriteIntegerObject(array, obj.Period, offset + 122);
				Serializator.WriteIntegerObject(array, obj.Duration, offset + 127);
				Serializator.WriteInteger(array, obj.ItemsPerWarehouseCell, offset + 132);
				Serializator.WriteIntegerObject(array, obj.MaxMissionPack, offset + 136);
				ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 141);
			}
		}

		public static byte[] ToArray(Napalm obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		public static int GetArraySize()
		{
			return 158;
		}
	}

}
