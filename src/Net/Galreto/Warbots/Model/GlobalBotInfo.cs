/*
 * Bot record pairing an optional owner account id with a name.
 */
namespace Net.Galreto.Warbots.Model {
	public class GlobalBotInfo {
		public long? OwnerAccountId;
		public string BotName;
	}
}
