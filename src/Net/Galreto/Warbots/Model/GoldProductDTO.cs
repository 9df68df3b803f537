/*
 * Gold product entry: string id, integer price and optional SocialnetProdId.
 */
namespace Net.Galreto.Warbots.Model {
	public class GoldProductDTO {
		public string Id;
		public int Price;
		public long? SocialnetProdId;
	}
}
