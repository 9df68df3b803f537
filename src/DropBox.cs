/*
 * Holds an account id together with a list of warehouse boxes.
 */
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;

public class DropBox
{
	public long AcountId;
	public List<WarehouseBox> mvWarehouseBoxes;

	public DropBox ()
	{
	}
}
