/*
 * Minimal warbot summary: a name, an account id, and flags marking rented and alien warbots.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotDTO
	{
		public String Name;
		public Int64 AccountId;
		public bool IsRentedWarbot;
		public bool IsAlienWarbot;
		
		public WarbotDTO ()
		{}
	}
}
