/*
 * Converts a WarbotAccountDTO to and from a fixed 1048-byte record using hard-coded offsets. Byte
 * 0 is the null flag and the nullable Id takes bytes 1 to 9. Seven string slots follow, then
 * 64-bit and 32-bit numbers, a 3-byte nullable Sex, a 1-byte boolean, and the PvE and PvP counters
 * up to byte 1047. ToObject and ToArray list the same offsets in the same order. Inserting or
 * resizing a field means shifting every later offset in both methods and updating GetArraySize.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotAccountDTOTransformer
	{
	    private static readonly ObjectPool<WarbotAccountDTO> ObjectsPool = new ObjectPool<WarbotAccountDTO>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static WarbotAccountDTO ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static WarbotAccountDTO ToObject (byte[] array, int offset)
		{
		    // A flag of 1 returns null before the pool is touched.
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			// All 39 fields of WarbotAccountDTO are assigned below, so no value from an earlier
			// use of a pooled instance survives.
			var obj = ObjectsPool.Get();
			
			obj.Id = Deserializator.ReadLongObject ( array, offset + 1 );
			// Each of the six strings with limit 50 gets 102 bytes, at 10, 112, 214, 316, 418 and
			// 520. PasswordHash, with limit 100, gets 202 bytes from 622, which is why BirthDate
			// begins at 824.
			obj.Login = Deserializator.ReadString ( array, offset + 10 );
			obj.NickName = Deserializator.ReadString ( array, offset + 112 );
			obj.Email = Deserializator.ReadString ( array, offset + 214 );
			obj.Country = Deserializator.ReadString ( array, offset + 316 );
			obj.City = Deserializator.ReadString ( array, offset + 418 );
			obj.AvatarId = Deserializator.ReadString ( array, offset + 520 );
			obj.PasswordHash = Deserializator.ReadString ( array, offset + 622 );
			obj.BirthDate = Deserializator.ReadLong ( array, offset + 824 );
			obj.CreateTimestamp = Deserializator.ReadLong ( array, offset + 832 );
			obj.LoginChangesCount = Deserializator.ReadInteger ( array, offset + 840 );
			obj.NicknameChangesCount = Deserializator.ReadInteger ( array, offset + 844 );
			obj.PersonalizeTimestamp = Deserializator.ReadLong ( array, offset + 848 );
			obj.GoldCount = Deserializator.ReadLong ( array, offset + 856 );
			obj.SilverCount = Deserializator.ReadLong ( array, offset + 864 );
			obj.GasCount = Deserializator.ReadLong ( array, offset + 872 );
			obj.OreCount = Deserializator.ReadLong ( array, offset + 880 );
			// The nullable short spans 888 to 890. Awaked then takes one byte at 891, which puts
			// Rate at 892.
			Int16? temp_Sex = Deserializator.ReadShortObject ( array, offset + 888 );
			if(!temp_Sex.HasValue){
				obj.Sex = null;
			}else{
				// The cast does not check the number against the defined Sex members.
				obj.Sex = (Sex)temp_Sex.Value;
			}
			obj.Awaked = Deserializator.ReadBoolean ( array, offset + 891 );
			obj.Rate = Deserializator.ReadInteger ( array, offset + 892 );
			// From here on every field is an 8-byte long at consecutive offsets, from 896 through
			// 1040.
			obj.InGameTime = Deserializator.ReadLong ( array, offset + 896 );
			obj.PveRating = Deserializator.ReadLong ( array, offset + 904 );
			obj.PveMissionsCompleted = Deserializator.ReadLong ( array, offset + 912 );
			obj.PveMissionsFailed = Deserializator.ReadLong ( array, offset + 920 );
			obj.PveWarbotsBroked = Deserializator.ReadLong ( array, offset + 928 );
			obj.PveWarbotsDestroyed = Deserializator.ReadLong ( array, offset + 936 );
			obj.PveTotalFarmedGas = Deserializator.ReadLong ( array, offset + 944 );
			obj.PveTotalFarmedOre = Deserializator.ReadLong ( array, offset + 952 );
			obj.PveTotalAboKilled = Deserializator.ReadLong ( array, offset + 960 );
			obj.PveTotalDamage = Deserializator.ReadLong ( array, offset + 968 );
			obj.PvpBattleWins = Deserializator.ReadLong ( array, offset + 976 );
			obj.PvpBattleLosses = Deserializator.ReadLong ( array, offset + 984 );
			obj.PvpBattleDraw = Deserializator.ReadLong ( array, offset + 992 );
			obj.PvpWarbotsDestroyed = Deserializator.ReadLong ( array, offset + 1000 );
			obj.PvpWarbotsLost = Deserializator.ReadLong ( array, offset + 1008 );
			obj.PvpTotalDamage = Deserializator.ReadLong ( array, offset + 1016 );
			obj.PvpRating = Deserializator.ReadLong ( array, offset + 1024 );
			obj.PvpMMR = Deserializator.ReadLong ( array, offset + 1032 );
			obj.NanoBotUnitsCount = Deserializator.ReadLong ( array, offset + 1040 );
			
			return obj;
		}

		public static void ToArray (WarbotAccountDTO obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			// The nullable long fills a 9-byte slot, so Login starts at offset 10.
			Serializator.WriteLongObject ( array, obj.Id, offset + 1 );
			// Slot size is 2 × limit + 2. With limit 50 each string gets 102 bytes, for example
			// Login at 10 to 111 and NickName at 112 to 213.
			Serializator.WriteString ( array, obj.Login, offset + 10, 50 );
			Serializator.WriteString ( array, obj.NickName, offset + 112, 50 );
			Serializator.WriteString ( array, obj.Email, offset + 214, 50 );
			Serializator.WriteString ( array, obj.Country, offset + 316, 50 );
			Serializator.WriteString ( array, obj.City, offset + 418, 50 );
			Serializator.WriteString ( array, obj.AvatarId, offset + 520, 50 );
			// Limit 100 gives a 202-byte slot, from 622 to 823.
			Serializator.WriteString ( array, obj.PasswordHash, offset + 622, 100 );
			Serializator.WriteLong ( array, obj.BirthDate, offset + 824 );
			Serializator.WriteLong ( array, obj.CreateTimestamp, offset + 832 );
			Serializator.WriteInteger ( array, obj.LoginChangesCount, offset + 840 );
			Serializator.WriteInteger ( array, obj.NicknameChangesCount, offset + 844 );
			Serializator.WriteLong ( array, obj.PersonalizeTimestamp, offset + 848 );
			Serializator.WriteLong ( array, obj.GoldCount, offset + 856 );
			Serializator.WriteLong ( array, obj.SilverCount, offset + 864 );
			Serializator.WriteLong ( array, obj.GasCount, offset + 872 );
			Serializator.WriteLong ( array, obj.OreCount, offset + 880 );
			Int16? temp_Sex = null;
			if(obj.Sex != null){
				// Runs only when Sex has a value, so the cast always unwraps a present value.
				temp_Sex = (Int16)obj.Sex;
			}
			
			Serializator.WriteShortObject ( array, temp_Sex, offset + 888 );
			Serializator.WriteBoolean ( array, obj.Awaked, offset + 891 );
			Serializator.WriteInteger ( array, obj.Rate, offset + 892 );
			Serializator.WriteLong ( array, obj.InGameTime, offset + 896 );
			Serializator.WriteLong ( array, obj.PveRating, offset + 904 );
			Serializator.WriteLong ( array, obj.PveMissionsCompleted, offset + 912 );
			Serializator.WriteLong ( array, obj.PveMissionsFailed, offset + 920 );
			Serializator.WriteLong ( array, obj.PveWarbotsBroked, offset + 928 );
			Serializator.WriteLong ( array, obj.PveWarbotsDestroyed, offset + 936 );
			Serializator.WriteLong ( array, obj.PveTotalFarmedGas, offset + 944 );
			Serializator.WriteLong ( array, obj.PveTotalFarmedOre, offset + 952 );
			Serializator.WriteLong ( array, obj.PveTotalAboKilled, offset + 960 );
			Serializator.WriteLong ( array, obj.PveTotalDamage, offset + 968 );
			Serializator.WriteLong ( array, obj.PvpBattleWins, offset + 976 );
			Serializator.WriteLong ( array, obj.PvpBattleLosses, offset + 984 );
			Serializator.WriteLong ( array, obj.PvpBattleDraw, offset + 992 );
			Serializator.WriteLong ( array, obj.PvpWarbotsDestroyed, offset + 1000 );
			Serializator.WriteLong ( array, obj.PvpWarbotsLost, offset + 1008 );
			Serializator.WriteLong ( array, obj.PvpTotalDamage, offset + 1016 );
			Serializator.WriteLong ( array, obj.PvpRating, offset + 1024 );
			Serializator.WriteLong ( array, obj.PvpMMR, offset + 1032 );
			// The last field ends at byte 1047, so the record fills exactly GetArraySize() bytes.
			Serializator.WriteLong ( array, obj.NanoBotUnitsCount, offset + 1040 );
		}
	
		/// <summary>
		/// Returns the ArraysPool buffer filled from index 0. With a null obj only byte 0 is set.
		/// </summary>
		public static byte[] ToArray (WarbotAccountDTO obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		public static int GetArraySize()
		{
			// 1048 = the last long's start at 1040 + 8 bytes.
			return 1048;
		}
	}
}
