/// <summary>
/// Pairs an impact id with a count, for use in a store product.
/// </summary>
public class StoreImpact
{
	public string ImpactId;
	public long Count;
}
