/*
 * Ranking summary for one account: nullable Id, nickname, avatar id, global PvP and PvE positions,
 * rating, MMR, rate and win, loss and draw counts.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotAccountPvPInfoDTO
	{
		public long? Id;
		public String NickName;
		public String AvatarId;
		public Int64 GlobalPvPRatingPosition;
		public Int64 GlobalPvERatingPosition;
		public Int64 PvpRating;
		public Int64 PvpMMR;
		public Int32 Rate;
		public Int64 PvpBattleWins;
		public Int64 PvpBattleLosses;
		public Int64 PvpBattleDraw;
		
		public WarbotAccountPvPInfoDTO ()
		{}
	}
}
