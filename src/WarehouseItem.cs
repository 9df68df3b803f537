/*
 * View model for one storage entry; the flags choose its category, and for a box, Instance holds a
 * WarehouseBox.
 */
using Net.Galreto.Warbots.Model;

public class WarehouseItem
{
    public string Id;

    public string ModuleId;

    public string Name;

    public string Description;

    public object Instance;

    public bool IsArtifact;

    public bool IsImpact;

    public bool IsInternalModule;
    
    public bool IsBox;


    public int Count;

	public int Tier;




}
