/*
 * Converts a WarbotAccountPvPInfoDTO to and from a fixed 162-byte record. The record holds a null
 * flag, a 9-byte nullable Id, two string slots, a 4-byte Rate at 134 and seven 8-byte counters
 * around it. It uses the same flag and slot scheme as WarbotAccountDTOTransformer, but its string
 * limits are smaller, so the offsets of the two records differ.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotAccountPvPInfoDTOTransformer
	{
	    private static readonly ObjectPool<WarbotAccountPvPInfoDTO> ObjectsPool = new ObjectPool<WarbotAccountPvPInfoDTO>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarbotAccountPvPInfoDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarbotAccountPvPInfoDTO ToObject (byte[] array, int offset)
		{
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			// All eleven fields are assigned below, so nothing from an earlier use of the pooled
			// instance survives.
			var obj = ObjectsPool.Get();
			
			obj.Id = Deserializator.ReadLongObject ( array, offset + 1 );
			// NickName occupies 10 to 35 (26 = 2 × 12 + 2) and AvatarId occupies 36 to 101 (66 = 2
			// × 32 + 2).
			obj.NickName = Deserializator.ReadString ( array, offset + 10 );
			obj.AvatarId = Deserializator.ReadString ( array, offset + 36 );
			obj.GlobalPvPRatingPosition = Deserializator.ReadLong ( array, offset + 102 );
			obj.GlobalPvERatingPosition = Deserializator.ReadLong ( array, offset + 110 );
			obj.PvpRating = Deserializator.ReadLong ( array, offset + 118 );
			obj.PvpMMR = Deserializator.ReadLong ( array, offset + 126 );
			obj.Rate = Deserializator.ReadInteger ( array, offset + 134 );
			obj.PvpBattleWins = Deserializator.ReadLong ( array, offset + 138 );
			obj.PvpBattleLosses = Deserializator.ReadLong ( array, offset + 146 );
			obj.PvpBattleDraw = Deserializator.ReadLong ( array, offset + 154 );
			
			return obj;
		}

		public static void ToArray (WarbotAccountPvPInfoDTO obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			Serializator.WriteLongObject ( array, obj.Id, offset + 1 );
			// The limits 12 and 32 are narrower than the 50 used for the same fields in the full
			// account record.
			Serializator.WriteString ( array, obj.NickName, offset + 10, 12 );
			Serializator.WriteString ( array, obj.AvatarId, offset + 36, 32 );
			Serializator.WriteLong ( array, obj.GlobalPvPRatingPosition, offset + 102 );
			Serializator.WriteLong ( array, obj.GlobalPvERatingPosition, offset + 110 );
			Serializator.WriteLong ( array, obj.PvpRating, offset + 118 );
			Serializator.WriteLong ( array, obj.PvpMMR, offset + 126 );
			// Rate is 4 bytes, so PvpBattleWins starts at 138. The record ends with PvpBattleDraw
			// at 154 to 161.
			Serializator.WriteInteger ( array, obj.Rate, offset + 134 );
			Serializator.WriteLong ( array, obj.PvpBattleWins, offset + 138 );
			Serializator.WriteLong ( array, obj.PvpBattleLosses, offset + 146 );
			Serializator.WriteLong ( array, obj.PvpBattleDraw, offset + 154 );
		}
	
		public static byte[] ToArray (WarbotAccountPvPInfoDTO obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		public static int GetArraySize()
		{
			// 162 = PvpBattleDraw's start at 154 + 8 bytes.
			return 162;
		}
	}
}
