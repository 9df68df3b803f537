/*
 * Detail popup for one warehouse item: Show fills the module tile, title, description and specs
 * and then activates the panel, and the Close button wired in Start deactivates it.
 */
using UnityEngine;

public class HalfDetailController : MonoBehaviour {
	
	public ConfirmationPanelController ConfirmationPanel;
	
	public HalfModuleInfo ModuleInfo;
	public GameObject Close;
	public SpecsController Specs;
	public UILabel Description;
	public UILabel Title;
	
	private WarehouseItem _selected;
	
	public void Start()
	{
		UIEventListener.Get(Close).onClick = delegate(GameObject go) {
			Hide();
		};
	}
	
	public void Show(WarehouseItem item)
	{
		_selected = item;
		
		// Passing false hides the tile's own title, because the panel shows it in Title.
		ModuleInfo.Init(item, false);
		Title.text = item.Name;
		Description.text = item.Description;
		Specs.Init(item);
		
		NGUITools.SetActiveSelf(gameObject, true);
	}
	
	private void Hide()
	{
		Net.Galreto.Warbots.Logger.Log.Debug("Hide");
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
