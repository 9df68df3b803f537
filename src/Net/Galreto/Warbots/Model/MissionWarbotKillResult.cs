/*
 * Plain mutable record pairing an owner account id with a warbot name.
 */
namespace Net.Galreto.Warbots.Model
{

	public class MissionWarbotKillResult
	{
		public long OwnerAccountId;
		public string WarbotName;
	}

}
