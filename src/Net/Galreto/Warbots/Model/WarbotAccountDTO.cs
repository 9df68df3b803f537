/*
 * Account record with a nullable Id, identity and profile strings and a password hash. It also
 * holds 64-bit timestamps, currency and resource counters, an optional Sex, and PvE and PvP
 * statistics. WarbotAccountDTOTransformer gives each field a fixed slot in a 1048-byte record.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotAccountDTO
	{
		/// <summary>
		/// Nullable, so when serialized it carries its own null marker and takes a 9-byte slot
		/// instead of 8.
		/// </summary>
		public long? Id;
		public String Login;
		public String NickName;
		public String Email;
		public String Country;
		public String City;
		public String AvatarId;
		public String PasswordHash;
		public Int64 BirthDate;
		public Int64 CreateTimestamp;
		public Int32 LoginChangesCount;
		public Int32 NicknameChangesCount;
		public Int64 PersonalizeTimestamp;
		public Int64 GoldCount;
		public Int64 SilverCount;
		public Int64 GasCount;
		public Int64 OreCount;
		/// <summary>
		/// Nullable enum, serialized as a nullable short holding its numeric value.
		/// </summary>
		public Sex? Sex;
		public bool Awaked;
		public Int32 Rate;
		public Int64 InGameTime;
		public Int64 PveRating;
		public Int64 PveMissionsCompleted;
		public Int64 PveMissionsFailed;
		public Int64 PveWarbotsBroked;
		public Int64 PveWarbotsDestroyed;
		public Int64 PveTotalFarmedGas;
		public Int64 PveTotalFarmedOre;
		public Int64 PveTotalAboKilled;
		public Int64 PveTotalDamage;
		public Int64 PvpBattleWins;
		public Int64 PvpBattleLosses;
		public Int64 PvpBattleDraw;
		public Int64 PvpWarbotsDestroyed;
		public Int64 PvpWarbotsLost;
		public Int64 PvpTotalDamage;
		public Int64 PvpRating;
		public Int64 PvpMMR;
		public Int64 NanoBotUnitsCount;
		
		public WarbotAccountDTO ()
		{}
	}
}
