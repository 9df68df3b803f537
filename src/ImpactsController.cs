/*
 * Runs the impacts screen. On Start it gets the game connection, asks the briefing service for the
 * last impact set of a fixed briefing name, and hides the selection panel. The reply fills
 * ImpactList. Picking a new impact in the panel writes it into the list's selected slot, then
 * hides the panel and clears the list's selection; cancelling only hides the panel and clears the
 * selection.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots;

/*
 * This component use ImpactList Component
 */
public class ImpactsController : MonoBehaviour {

	public ImpactList ImpactList;
	public ImpactSelectionPanelController ImpactSelectionPanel;

	private BriefingService _briefSvc;
	private WarehouseService _warehouseSvc;

	// Use this for initialization
	void Start () {

		Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		// Start needs a logged-in game connection and throws before any service is stored if there
		// is none.
		if (!connection.IsLogined){
			throw new System.SystemException("not logined");
		}
		_briefSvc = connection.BriefingService;
		_warehouseSvc = connection.WarehouseService;

        string briefName = "Высадка";
		// The result arrives asynchronously through OnLastImpactSet, which is the only place the
		// list gets filled.
		_briefSvc.GetLastImpactSet(briefName, OnLastImpactSet);

		NGUITools.SetActiveSelf(ImpactSelectionPanel.gameObject, false);
	}

	public void OnLastImpactSet(System.Collections.Generic.List<ImpactDTO> impacts){
		ImpactList.Init(impacts);
		ImpactList.OnSelectImpactItem = OnSelectImpactItem;
	}

	public void OnSelectImpactItem(ImpactItem selectedItem){
		throw new UnsupportedOperationException("NOT IMPLEMENTED YET");
	}

	private void ShowImpactSelectionPanel(System.Collections.Generic.List<ImpactDTO> impacts){
		impacts.AddRange(impacts);
		impacts.AddRange(impacts);
		impacts.AddRange(impacts);
		ImpactSelectionPanel.Show(impacts, OnSelectNewImpact, OnSelectImpactCancel);
	}

	public void OnSelectNewImpact(ImpactItem selectedItem){
		Log.Debug("user select impact '{0}'", selectedItem.Impact.Id);

		// The slot is updated first, then the panel is hidden and the list selection cleared.
		this.ImpactList.UpdateSelectedSlot(selectedItem);
		ImpactSelectionPanel.Hide();
		this.ImpactList.DeselectItem();
	}

	public void OnSelectImpactCancel(){
		ImpactSelectionPanel.Hide();
		this.ImpactList.DeselectItem();
	}
}
