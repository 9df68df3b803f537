/*
 * Plain data for a box held in transit storage: its Index, its BonusBox lock and cost state, and
 * its contained modules and impacts.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

public class WarehouseBox
{
    public int Index;
    public BonusBox Box;
    public List<WarehouseBoxModule> Modules;
    public List<WarehouseBoxImpact> Impacts;
    public List<string> Premium;
}

public class WarehouseBoxImpact
{
    public string id;
    public long count;
}

public class WarehouseBoxModule
{
    public string moduleId;
    public string InstanceId;
}
