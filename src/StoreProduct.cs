/*
 * Holds one store product's id, price, resource amounts, storage growth, contents and description.
 */
using System.Collections.Generic;

public class StoreProduct
{
	public string Id;
	public long Price;
	public long Ore;
	public long Gas;
	public int StoreCellsGrow;
	public List<string> SchemesIds;
	public List<string> ModulesIds;
	public List<StoreImpact> Impacts;
	public string Description;
}
