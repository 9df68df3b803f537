/*
 * Shows a popup with the details of one warehouse module and offers recycling and selling. Both
 * actions take two server steps through the warehouse service of the linked hangar controller:
 * first a quote (resources or a credit price) is requested and shown in a confirm box, then on
 * acceptance the module is recycled or sold, the module list is refreshed and the popup closes.
 * The item chosen in Show is held in _selected until those confirmation callbacks run.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class ConstructorModuleDetailsController : MonoBehaviour {


    public ModuleInfo ModuleInfo;

    public GameObject ModifyBtn;

    public GameObject RecycleBtn;

    public GameObject SellBtn;

    public GameObject Close;

    public GameObject Mask;

    public SpecsController Specs;

    public UILabel Description;

    public UILabel Title;

    private WarehouseItem _selected;


    public WarehouseHangarNewController WarehouseHangarNewController;

    public void Start () {

        UIEventListener.Get(RecycleBtn).onClick = go => RecycleSelected();
        UIEventListener.Get(SellBtn).onClick = go => SellSelected();
        UIEventListener.Get(Close).onClick = go => Hide();

        // During an active tutorial the recycle button shows button_main_02 for every state and
        // its click handler is removed.
        if (Context.IsActiveTutorial)
        {
            this.RecycleBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            this.RecycleBtn.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
            this.RecycleBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
            UIEventListener.Get(RecycleBtn).onClick = null;
        }
        // The sell button always gets the same sprite treatment and its click handler set above is
        // cleared.
        this.SellBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
        this.SellBtn.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
        this.SellBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
        UIEventListener.Get(SellBtn).onClick = null;
    }


    public void Show (WarehouseItem item)
    {
        if (item == null)
        {
            return;
        }
        this._selected = item;
        this.ModuleInfo.Init(item, true);
        ModuleDescription info = ModuleDescriptions.GetModuleDescriptionById(item.ModuleId);
        this.Title.text = item.Name;
        // Modules without a known description get an empty description text.
        this.Description.text = info == null ?  string.Empty: info.Descr;

        this.Specs.Init(item);


        NGUITools.SetActiveSelf(gameObject, true);
        NGUITools.SetActive(Mask, true);
    }

    private void Hide ()
    {
        Log.Debug("Hide");
        NGUITools.SetActiveSelf(gameObject, false);
        NGUITools.SetActive(Mask, false);
    }


	public void OnModifyClick ()
	{
        MsgBox.ShowInfo("ОКНО МОДИФИКАЦИИ МОДУЛЕЙ В РАЗРАБОТКЕ.", MsgBoxButtons.OK, null);
	}


	private void RecycleSelected ()
	{

		if (_selected == null) {
			return;
		}

		// Only asks what recycling would yield; nothing is recycled until the player accepts the
		// confirm box.
		this.WarehouseHangarNewController._warehouseSvc.GetResourcesAfterRecycle (
                   _selected.Id, this.OnRecycleResources);


	}

	private void OnRecycleResources (string moduleId, RecycleResources res)
	{

        // The format string receives ore as its first argument and gas as its second.
        MsgBox.ShowInfo(string.Format(Localization.Localize("CONFIRM_MODULE_RECYCLE_FORMAT"), res.Ore, res.Gas), MsgBoxButtons.ACCEPT_CANCEL, this.ConfirmRecycle);


	}

	private void ConfirmRecycle (bool confirm)
	{

		if (confirm) {
			this.WarehouseHangarNewController._warehouseSvc.RecycleModule (_selected.Id, this.ModuleRecycled, null);
		}

	}

	private void ModuleRecycled(string moduleId, RecycleResources res)
	{
		this.WarehouseHangarNewController.UpdateModules ();
		// Clearing the selection makes later recycle or sell requests return early until Show is
		// called again.
		this._selected = null;
		this.Hide ();
	}


	private void SellSelected ()
	{
		if (_selected == null) {
			return;
		}

		this.WarehouseHangarNewController._warehouseSvc.GetModulePrice (
			_selected.Id,
			this.OnModulePrice);


	}

	private void OnModulePrice(string moduleId, long credits)
	{

        MsgBox.ShowInfo(string.Format(Localization.Localize("CONFIRM_MODULE_SELL_FORMAT"), credits), MsgBoxButtons.ACCEPT_CANCEL, this.ConfirmSell);
	}

	private void ConfirmSell(bool confirm)
	{
		if (confirm) {
			this.WarehouseHangarNewController._warehouseSvc.SellModule (_selected.Id, this.ModuleSold, null);
		}
	}

	private void ModuleSold(string moduleId, long credits)
	{

		this.WarehouseHangarNewController.UpdateModules ();
		this._selected = null;
		this.Hide ();
	}

}
