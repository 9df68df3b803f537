/*
 * Warehouse screen. Init asks for per-category counts and for capacity. InitItems turns the counts
 * into a category dictionary for ContentItems, with subkeys for chassis and gun types. Picking a
 * category calls UpdateModules(key), which requests that group; the reply is sorted by
 * TransitStorageController.Sort and shown in Modules. Selecting a module shows the Detail and
 * Recycle buttons. Recycling asks for the resource yield, confirms with the player, sends the
 * request, and then reloads the list and capacity. _prevKey and _selected carry state between
 * these callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public class WarehouseController : MonoBehaviour
{
	
    public UILabel CapacityLabel;

	public ContentItems ContentItems;

	public NewHangarModules Modules;

	public GameObject Table;

	public GameObject DetailBtn;

	public GameObject RecycleBtn;

	public GameObject ScrollBar;

    public GameObject ScrollBarModules;

    public UILabel WarehouseLabel;
    
	public DetailDialogController Details;
	/// <summary>
	/// Static handle set on each Init, so it refers to the last initialized controller.
	/// </summary>
	public static WarehouseController Instance;

	private Connection _conn;

	public WarehouseService _warehouseSvc;

	/// <summary>
	/// Last category key requested, reused to reload the list after a recycle or a sale.
	/// </summary>
	private string _prevKey;

	/// <summary>
	/// Item kept between the price or yield query and the player's confirmation.
	/// </summary>
	private WarehouseItem _selected;



	public void Init()
	{
		Instance = this;
		
		_conn = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
		if (!_conn.IsLogined)
		{
			// Throws before any button handlers are bound.
			throw new SystemException();
		}
		
		_warehouseSvc = _conn.WarehouseService;
		UIEventListener.Get(DetailBtn).onClick = (go) => { OnDetailBtnClick(); };
		UIEventListener.Get(RecycleBtn).onClick = (go) => { RecycleSelected(); };
		NGUITools.SetActive(DetailBtn, false);
		NGUITools.SetActive(RecycleBtn, false);
		Modules.OnModuleSelect = OnModuleSelect;
		Modules.Clear();
		// The counts request and the capacity request run independently, with no order between
		// their replies.
		_warehouseSvc.GetModulesCount(InitItems);

		
		_warehouseSvc.GetWarehouseInfo(OnWarehouseInfoReceived);

        ScrollBar.SetActive(false);
        ScrollBarModules.SetActive(false);

        WarehouseLabel.gameObject.SetActive(true);
        WarehouseLabel.text = Localization.Localize("WAREHOUSE_EMPTY");
        // During the tutorial, the recycle click handler is removed and the button is given a
        // fixed sprite.
        if (Net.Galreto.Warbots.Context.IsActiveTutorial)
        {
            UIEventListener.Get(RecycleBtn).onClick = null;
            RecycleBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            RecycleBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            RecycleBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
        }
	}

	/// <summary>
	/// Acts only while the Detail button is hidden. For example, if the first selection is an
	/// impact, Recycle stays hidden for later selections until UpdateModules hides both buttons
	/// again.
	/// </summary>
	private void OnModuleSelect(WarehouseItem warehouseItem)
	{
		if (!DetailBtn.activeSelf)
		{
			ButtonActive(true,warehouseItem);
		}

	}

	/// <summary>
	/// Recycle is hidden for impacts. item is read only when active is true, so passing null with
	/// false is allowed.
	/// </summary>
	private void ButtonActive(bool active, WarehouseItem item)
	{
		NGUITools.SetActive(DetailBtn, active);
		if (active && item.IsImpact)
		{
			NGUITools.SetActive(RecycleBtn, false);
		}
		else
			NGUITools.SetActive(RecycleBtn, active);
		
		if (active)
		{

			Table.GetComponent<UITable>().Reposition();
		}
	}

	/// <summary>
	/// A top-level key is added only when its count is above zero. Chassis and weapons also get one
	/// subkey per type listed, and types not in the switch add nothing.
	/// </summary>
	private void InitItems(ModulesCount modulesCount)
	{
		Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

        if (modulesCount.InternalModulesCount > 0)
        {
            dic.Add("MODULES", new List<string>());
        }

        if (modulesCount.BodiesCount > 0)
        {
            dic.Add("BODIES", new List<string>());
        }

        if (modulesCount.ChasisCount > 0)
        {
            dic.Add("CHASSIS", new List<string>());

            foreach (var chasisTypeModulesCount in modulesCount.ChasisTypeModulesCount)
            {
                switch (chasisTypeModulesCount.Type.Value)
                {
                    case (ChasisType.АНТИГРАВИТАЦИОННЫЕ):
                        dic["CHASSIS"].Add("ANTIGRAV");
                        break;
                    case (ChasisType.ГУСЕНИЧНЫЕ):
                        dic["CHASSIS"].Add("TRAK");
                        break;
                    case (ChasisType.ШАГОВЫЕ):
                        dic["CHASSIS"].Add("STEPPER");
                        break;
                    case (ChasisType.КОЛЕСНЫЕ):
                        dic["CHASSIS"].Add("WHEEL");
                        break;
                }
            }
        }

        if (modulesCount.ScannersCount > 0)
        {
            dic.Add("SCANNERS", new List<string>());
        }

        if (modulesCount.HandsCount > 0)
        {
            dic.Add("HANDS", new List<string>());
        }

        if (modulesCount.GunsCount > 0)
        {
            dic.Add("WEAPONS", new List<string>());
            foreach (var gunTypeModulesCount in modulesCount.GunTypeModulesCount)
            {

                switch (gunTypeModulesCount.Type.Value)
                {
                    case (GunType.ИНЖЕНЕРНЫЙ):
                        dic["WEAPONS"].Add("ENGINEERING");
                        break;
                    case (GunType.ЛУЧЕВОЙ):
                        dic["WEAPONS"].Add("RAY");
                        break;
                    case (GunType.ПУЛЕМЕТ):
                        dic["WEAPONS"].Add("MACHINE_GUNS");
                        break;
                    case (GunType.ПУШКА):
                        dic["WEAPONS"].Add("CANNONS");
                        break;
                    case (GunType.РАКЕТНАЯ_УСТАНОВКА):
                        dic["WEAPONS"].Add("ROCKET_LAUNCHERS");
                        break;
                }
                
        }
        }

        if (modulesCount.ImpactsCount > 0)
        {
            dic.Add("IMPACTS", new List<string>());
        }

        if (modulesCount.ArtifactsCount > 0)
        {
            dic.Add("ARTIFACTS", new List<string>());
        }

        // With no categories, the empty-warehouse label and hidden scroll bars stay, but
        // ContentItems is still initialized with the empty dictionary.
        if (dic.Count != 0)
        {
            ScrollBar.SetActive(true);
            ScrollBarModules.SetActive(true);
           
            WarehouseLabel.gameObject.SetActive(false);
        }

            ContentItems.Init(dic);
		ContentItems.OnItemSelect = UpdateModules;
	}


	private void OnWarehouseInfoReceived(WarehouseInfoDTO info)
	{

        // Same format as TransitStorageController.SetCapacity: free cells first, then capacity.
        var LabelCapacity = string.Format(Localization.Localize("EMPTY_SPACE"),info.CellsFree, info.CellsCapacity);
        
				
        this.CapacityLabel.text = LabelCapacity;
	}

	public void UpdateModules()
	{
		UpdateModules(_prevKey);
	}

	/// <summary>
	/// Clears the list and hides the buttons before the request returns. A key that no case
	/// matches, such as "CHASSIS" or null, sends no request and leaves the list empty.
	/// </summary>
	private void UpdateModules(string key)
	{
		Modules.Clear();
		_prevKey = key;
		ButtonActive(false, null);
		switch (key)
		{
			case "MODULES":
				_warehouseSvc.GetInternalModules(OnWarehouseItemsReceived);
				break;
			case "BODIES":
				_warehouseSvc.GetBodies(OnWarehouseItemsReceived);
				break;
			case "TRAK":
				_warehouseSvc.GetChasis(ChasisType.ГУСЕНИЧНЫЕ, OnWarehouseItemsReceived);
				break;
			case "ANTIGRAV":
				_warehouseSvc.GetChasis(ChasisType.АНТИГРАВИТАЦИОННЫЕ, OnWarehouseItemsReceived);
				break;
			case "STEPPER":
				_warehouseSvc.GetChasis(ChasisType.ШАГОВЫЕ, OnWarehouseItemsReceived);
				break;
			case "WHEEL":
				_warehouseSvc.GetChasis(ChasisType.КОЛЕСНЫЕ, OnWarehouseItemsReceived);
				break;
			case "SCANNERS":
				_warehouseSvc.GetScanners(OnWarehouseItemsReceived);
				break;
			case "HANDS":
				_warehouseSvc.GetHands(OnWarehouseItemsReceived);
				break;
			case "ROCKET_LAUNCHERS":
			_warehouseSvc.GetGuns(GunType.РАКЕТНАЯ_УСТАНОВКА, OnWarehouseItemsReceived);
				break;
			case "MACHINE_GUNS":
			_warehouseSvc.GetGuns(GunType.ПУЛЕМЕТ, OnWarehouseItemsReceived);
				break;
			case "CANNONS":
			_warehouseSvc.GetGuns(GunType.ПУШКА, OnWarehouseItemsReceived);
				break;
			case "RAY":
			_warehouseSvc.GetGuns(GunType.ЛУЧЕВОЙ, OnWarehouseItemsReceived);
				break;
			case "ENGINEERING":
			_warehouseSvc.GetGuns(GunType.ИНЖЕНЕРНЫЙ, OnWarehouseItemsReceived);
				break;
			case "IMPACTS":
				_warehouseSvc.GetImpacts(OnWarehouseItemsReceived);
				break;
			case "ARTIFACTS":
				_warehouseSvc.GetArtifacts(OnWarehouseItemsReceived);
				break;
		}
		
	}

	private void OnWarehouseItemsReceived(List<WarehouseItem> items)
	{
		Log.Debug("received {0} items", items.Count);
		// Reusing the transit storage sort gives both screens the same item order.
		items = TransitStorageController.Sort (items);
		Modules.Init(items);
	}

	private void OnDetailBtnClick()
	{
		WarehouseItem warehouseItem = Modules.GetSelectedModule();
		if (warehouseItem == null)
		{
			return;
		}
		
		Details.Init(warehouseItem);
	}


	/// <summary>
	/// First step of recycling. The yield reply opens a yes/no box, ConfirmRecycle sends the
	/// request, and ModuleRecycled reloads the list and capacity.
	/// </summary>
	private void RecycleSelected()
	{
		_selected = Modules.GetSelectedModule();

		if (_selected == null) return;
		
		_warehouseSvc.GetResourcesAfterRecycle(_selected.Id, OnRecycleResources);
	}

	private void OnRecycleResources(string moduleId, RecycleResources res)
	{
		// The format takes ore as {0} and gas as {1}.
		MsgBox.ShowInfo(string.Format(Localization.Localize("CONFIRM_MODULE_RECYCLE_FORMAT"), res.Ore, res.Gas), MsgBoxButtons.YES_NO, ConfirmRecycle);
	}

	private void ConfirmRecycle(bool confirm)
	{

		
		if (confirm)
        {
            // No error callback is passed here.
            _warehouseSvc.RecycleModule(_selected.Id, ModuleRecycled, null);
		}
	}

	private void ModuleRecycled(string moduleId, RecycleResources res)
	{
		UpdateModules(_prevKey);
		_selected = null;
		_warehouseSvc.GetWarehouseInfo(OnWarehouseInfoReceived);
	}


	/// <summary>
	/// Same confirm pattern as recycling, but using the sale price; ModuleSold reloads the list
	/// without refreshing capacity.
	/// </summary>
	private void SellSelected()
	{
		_selected = Modules.GetSelectedModule();
		if (_selected == null) return;
		_warehouseSvc.GetModulePrice(_selected.Id, OnModulePrice);
	}

	private void OnModulePrice(string moduleId, long credits)
	{
		MsgBox.ShowInfo(string.Format(Localization.Localize("CONFIRM_MODULE_SELL_FORMAT"), credits), MsgBoxButtons.YES_NO, ConfirmSell);
	}

	private void ConfirmSell(bool confirm)
	{
		if (confirm)
        {
            _warehouseSvc.SellModule(_selected.Id, ModuleSold, null);
		}
	}

	private void ModuleSold(string moduleId, long credits)
	{
		UpdateModules(_prevKey);
		_selected = null;
	}



    /// <summary>
    /// Refreshes only the capacity label.
    /// </summary>
    public void UpdateModulesCount()
    {
        _warehouseSvc.GetWarehouseInfo(OnWarehouseInfoReceived);
    }
}
