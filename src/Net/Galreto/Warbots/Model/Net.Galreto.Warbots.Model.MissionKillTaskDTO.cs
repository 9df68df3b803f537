/*
 * Kill-objective data: an optional aborigine kind and race, plus a required kill amount.
 */
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionKillTaskDTO
	{
		public AborigineKind? Kind;
		public AborigineRace? Race;
		public int Amount;
	}
}
