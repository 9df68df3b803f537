/*
 * Shows the transit storage contents in a panel and lets the player move selected items to the
 * warehouse, or open and unlock boxes. Init resets the screen and asks the service for all items.
 * AllItemsStorage sorts the reply into the LoadingWarehouseItems queue, and Update turns that
 * queue into panel entries. Clicks select entries and set the Open button's label. The Open button
 * or a double click sends item ids to MoveItemsToWarehouse, and isTransit blocks further clicks
 * until ActionDone or ActionError answers. The static Sort fixes the display order and is also
 * used by WarehouseController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

public class TransitStorageController : MonoBehaviour
{

    public WBPanel WbPanel;
    public GameObject Prefab;
    GameObject CurrentObject;
    public GameObject AllInWarehouse;
    public GameObject OpenButton;
    public UILabel LabelOpenButton;
    public UILabel CapacityLabel;
    public GameObject BoxDialog;
    public GameObject UnlockBoxDialog;
    public GameObject TableButton;
    public GameObject ScrollBar;
    public UILabel StorageLabel;

    Connection connection;

    TransitStorageService transitStorageService;

    /// <summary>
    /// Queue of items still waiting to be added to the panel. It is null until Init runs, and
    /// Update takes items from its front.
    /// </summary>
    private List<WarehouseItem> LoadingWarehouseItems;

    /// <summary>
    /// Panel entries sent in the current move request; ActionDone destroys them once the server
    /// confirms.
    /// </summary>
    private List<GameObject> modulesForDelete;

    /// <summary>
    /// True while a move request started by OnClickOpenButton or OnDoubleClickItem is outstanding.
    /// The item and open-button handlers return early while it is set.
    /// </summary>
    private bool isTransit;

    void Start()
    {
       
    }

    /// <summary>
    /// AllInWarehouse is always made active; only OpenButton follows the flag.
    /// </summary>
    void ShowButton(bool show)
    {
        NGUITools.SetActive(AllInWarehouse,true);
        NGUITools.SetActive(OpenButton, show);
        
    }


    /// <summary>
    /// Adds at most one panel entry per frame, so a list of 30 items takes 30 frames to appear
    /// fully.
    /// </summary>
    void Update()
    {

        // Null before the first Init.
        if (LoadingWarehouseItems == null)
            return;

        if (LoadingWarehouseItems.Count > 0)
        {
            GameObject go = NGUITools.AddChild(WbPanel.gameObject, Prefab);

            WarehouseItem warehouseModule = LoadingWarehouseItems[0];

            go.GetComponent<ModuleInfo>().Init(warehouseModule, true);

            UIEventListener.Get(go).onClick = OnClickItem;
            UIEventListener.Get(go).onDoubleClick = OnDoubleClickItem;
            WbPanel.AddChild(go);

            // Removing the item just built lets the next frame take the next one.
            LoadingWarehouseItems.Remove(warehouseModule);
        }
    }

    /// <summary>
    /// Also called after "all to warehouse" succeeds and after an unlock, to rebuild the screen
    /// from a fresh server list.
    /// </summary>
    public void Init()
    {
        isTransit = false;
       // A fresh empty queue stops Update from adding leftover entries before the new reply
       // arrives.
       LoadingWarehouseItems = new List<WarehouseItem>();
       

        UIEventListener.Get(AllInWarehouse).onClick = OnClickAllInWarehouse;
        UIEventListener.Get(OpenButton).onClick = OnClickOpenButton;

        ShowButton(false);

        WbPanel.Clear();
        WbPanel.Init();

        connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        transitStorageService = connection.TransitStorageService;

        // Throws after the panel has already been cleared and the button handlers bound.
        if (!connection.IsLogined)
        {
            throw new SystemException("not logined");
        }

        // The empty-storage label stays until AllItemsStorage receives a non-empty list.
        ScrollBar.SetActive(false);
        StorageLabel.gameObject.SetActive(true);
        StorageLabel.text = Localization.Localize("STORAGE_EMPTY");
       
        transitStorageService.GetAllItems(AllItemsStorage);
    }


    /// <summary>
    /// Replaces the queue with a sorted copy of the reply. An empty reply leaves the empty-storage
    /// label showing.
    /// </summary>
    void AllItemsStorage(List<WarehouseItem> items)
    {
        
        if (items.Count > 0)
        {
            StorageLabel.gameObject.SetActive(false);
            ScrollBar.SetActive(true);
        }

        LoadingWarehouseItems = new List<WarehouseItem>();
        LoadingWarehouseItems.AddRange(items);

        LoadingWarehouseItems = Sort(LoadingWarehouseItems);
    }
    
    /// <summary>
    /// Double click moves a single item directly, without using the selection. The box test reads
    /// CurrentObject, which the preceding single click sets, while the id comes from go.
    /// </summary>
    void OnDoubleClickItem(GameObject go)
    {
        if (isTransit)
            return;
     

        var info = CurrentObject.GetComponent<ModuleInfo>();
        if (info._module.IsBox)
        {
            OpenToBox(go);
        }
        else
        {
            List<string> modules = new List<string>();
            List<string> impacs = new List<string>();
            modulesForDelete = new List<GameObject>();

            string id = go.GetComponent<ModuleInfo>()._module.Id;
            if (go.GetComponent<ModuleInfo>()._module.IsImpact)
            {
                impacs.Add(id);
            }
            else
            {
                modules.Add(id);
            }

            modulesForDelete.Add(go);
            // Each list holds at most one id, so the request moves exactly this entry.
            transitStorageService.MoveItemsToWarehouse(modules, impacs, ActionDone, ActionError);

            // The id was put into one of the two lists, so this branch is taken and isTransit is
            // set.
            if (modules.Count > 0 || impacs.Count > 0)
            {
                isTransit = true;
            }
        }
    }

    /// <summary>
    /// Toggles the clicked entry. Non-box entries build up a multi-selection, but a selected box
    /// clears every other selection, so a box is never sent together with modules.
    /// </summary>
    void OnClickItem(GameObject go)
    {
        if (isTransit)
            return;


        //снимаем предыдущую выделенную коробку
        if (CurrentObject != null && CurrentObject.GetComponent<ModuleInfo>()._module.IsBox)
        {
            CurrentObject.GetComponent<ModuleInfo>().Selected = false;
        }



        CurrentObject = go;
        var info = CurrentObject.GetComponent<ModuleInfo>();
        // Clicking a selected entry again deselects it, but the Open button stays visible.
        info.Selected = !info.Selected;

        ShowButton(true);

       if (info._module.IsBox)
        {
            List<GameObject> childs = WbPanel.GetChilds();
            foreach (GameObject gObj in childs)
            {
                if (gObj.GetComponent<ModuleInfo>().Selected)
                {
                    if (gObj != CurrentObject)
                    {
                        gObj.GetComponent<ModuleInfo>().Selected = false;
                    }
                }
            }

            // For box entries, Instance holds a WarehouseBox, and its lock state picks the button
            // label.
            var warehouseBox = info._module.Instance as WarehouseBox;
            if (warehouseBox.Box.Locked)
            {
                LabelOpenButton.text = Localization.Localize("TS_BUTTON_UNLOCK");
            }
            else
            {
                LabelOpenButton.text = Localization.Localize("TS_BUTTON_OPEN");
            }

        }
        else
        {
            LabelOpenButton.text = Localization.Localize("TS_BUTTON_TO_WAREHOUSE");
        }

        // Lays out the button table again after the label text has changed.
        TableButton.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// This call does not set isTransit. On success, Init reloads the whole list.
    /// </summary>
    void OnClickAllInWarehouse(GameObject go)
    {
        transitStorageService.MoveAllItemsToWarehouse(ActionAllInWarehouseDone, ActionAllInWarehouseError);

    }

    void ActionAllInWarehouseError(string error)
    {
        // The message key is the prefix plus the server's error string, for example error "X"
        // becomes key "TS_ERROR_MESSAGE_X".
        MsgBox.ShowError(Localization.Localize("TS_ERROR_MESSAGE_"+error));
    }
    void ActionAllInWarehouseDone(long capacity,long freeCells)
    {
        SetCapacity(capacity, freeCells);
        Init();
    }


    /// <summary>
    /// Clears isTransit so the player can retry; the selection and the entries stay as they were.
    /// </summary>
    public void ActionError(string error)
    {
        isTransit = false;
        MsgBox.ShowError(Localization.Localize("TS_ERROR_MESSAGE_" + error));
    }

    /// <summary>
    /// Runs when the server confirms a move. It updates the capacity, removes and destroys each
    /// entry that was sent, and re-sorts the remaining panel entries.
    /// </summary>
    void ActionDone(long capacity, long freeCells)
    {
        
        SetCapacity(capacity,freeCells);
        foreach (var gameObject in modulesForDelete)
        {
            // The entry is removed from the panel's own bookkeeping before its GameObject is
            // destroyed.
            WbPanel.DeleteOneChild(gameObject);
            Destroy(gameObject);
        }

        CurrentObject = null;
        WbPanel.Sort();
        isTransit = false;
        CurrentObject = null;

    }



    /// <summary>
    /// A locked box opens the unlock dialog with its cost and UnlockBox as the confirm action. An
    /// unlocked box has its contents converted into WarehouseItems for BoxDialog.
    /// </summary>
    public void OpenToBox(GameObject go)
    {
        var warehouseBox = go.GetComponent<ModuleInfo>()._module.Instance as WarehouseBox;
        if (warehouseBox.Box.Locked)
        {
            UnlockBoxDialog.GetComponent<UnlockBoxDialog>().Init(warehouseBox.Box.UnlockCost, UnlockBox);
        }
        else
        {
           
            List<WarehouseItem> items = new List<WarehouseItem>();
       
        // A null Impacts or Modules list is skipped, so a box with neither gives BoxDialog an
        // empty list.
        if (warehouseBox.Impacts != null)
        foreach (WarehouseBoxImpact warehouseBoxImpact in warehouseBox.Impacts)
        {
				WarehouseItem i = new WarehouseItem ();
			i.ModuleId = warehouseBoxImpact.id;
			// Impacts use their type id as both Id and ModuleId, and their long count is cast to
			// int.
			i.Id = warehouseBoxImpact.id;
			i.Count = (int)warehouseBoxImpact.count;
			i.IsImpact = true;
			i.Name = Impacts.GetImpactDescriptionById (warehouseBoxImpact.id).Name;

						items.Add(i);
        }

        if (warehouseBox.Modules != null)
        foreach (WarehouseBoxModule warehouseBoxModule in warehouseBox.Modules)
        {
				WarehouseItem i = new WarehouseItem ();
				i.ModuleId = warehouseBoxModule.moduleId;
				// Modules keep the instance id as Id and the type id as ModuleId, and take their
				// name and tier from the static descriptions.
				i.Id = warehouseBoxModule.InstanceId;
				i.Name = i.Name = WarehouseService.GetModuleDescr(i.ModuleId).Name;
				i.Tier =  (int)StaticPropertiesItem.GetModule (i.ModuleId).Tier;
				items.Add(i);
        }

        BoxDialog.GetComponent<BoxDialog>().Init(warehouseBox.Index, items);
        }
    }

    /// <summary>
    /// With a box selected, this opens or unlocks it. Otherwise it gathers every selected entry,
    /// splits the ids into impacts and modules, and sends them in one request.
    /// </summary>
    void OnClickOpenButton(GameObject go)
    {

        if (CurrentObject == null)
            return;

        if (isTransit)
            return;

        if (CurrentObject.GetComponent<ModuleInfo>()._module.IsBox)
        {
            OpenToBox(CurrentObject);
            return;
        }

        List<GameObject> childs = WbPanel.GetChilds();

        List<string> modules = new List<string>();
        List<string> impacs = new List<string>();
        modulesForDelete = new List<GameObject>();

        foreach (GameObject gObj in childs)
        {
            string id = gObj.GetComponent<ModuleInfo>()._module.Id;

            if (gObj.GetComponent<ModuleInfo>().Selected)
            {
                if (gObj.GetComponent<ModuleInfo>()._module.IsImpact)
                {
                    impacs.Add(id);
                }
                else
                {
                    modules.Add(id);
                }

                modulesForDelete.Add(gObj);
            }
        }

        // If the selection was toggled off, both lists are empty; the request is still sent and
        // isTransit stays set until it answers.
        transitStorageService.MoveItemsToWarehouse(modules, impacs, ActionDone, ActionError);
        isTransit = true;

    }

    /// <summary>
    /// Confirm action of UnlockBoxDialog; it unlocks the box in CurrentObject using the box's
    /// Index.
    /// </summary>
    void UnlockBox()
    {
        if (CurrentObject == null)
            return;

        var wBox = CurrentObject.GetComponent<ModuleInfo>()._module.Instance as WarehouseBox;
        transitStorageService.UnlockBox(wBox.Index, UnlockDone,UnlockError);
    }

    void UnlockError(string error)
    {
        // Unlock errors use the "TRANSIT_STORAGE_ERROR_" prefix, not the move-error prefix.
        MsgBox.ShowError(Localization.Localize("TRANSIT_STORAGE_ERROR_"+error));
    }

    /// <summary>
    /// Reloads the storage so the unlocked box shows its new state, then hides the dialog.
    /// </summary>
    void UnlockDone()
    {
        Init();
        UnlockBoxDialog.GetComponent<UnlockBoxDialog>().Show(false);
    }

    /// <summary>
    /// The localized format takes free cells as {0} and capacity as {1}, for example free 12 and
    /// capacity 50.
    /// </summary>
    public void SetCapacity(long capacity,long freeCells)
    {
        String LabelCapacity = string.Format(Localization.Localize("EMPTY_SPACE"), freeCells, capacity);

        this.CapacityLabel.text = LabelCapacity;
    }

    /// <summary>
    /// Groups items in this order: impacts, then internal modules and shields (bodies), chassis,
    /// BODY modules (bodies_), hands, guns and mines, scanners, and finally boxes. An item with no
    /// static module description goes with impacts. An item whose ModuleType matches no case is
    /// left out of the result.
    /// </summary>
    public static List<WarehouseItem> Sort (List<WarehouseItem> mvWarehouseItem)

	{

		List<WarehouseItem> impacts = new List<WarehouseItem> ();

		List<WarehouseItem> bodies = new List<WarehouseItem> ();

		List<WarehouseItem> chassis = new List<WarehouseItem> ();

		List<WarehouseItem> bodies_ = new List<WarehouseItem> ();

		List<WarehouseItem> manipulators = new List<WarehouseItem> ();

		List<WarehouseItem> weapons = new List<WarehouseItem> ();

		List<WarehouseItem> radars = new List<WarehouseItem> ();

		List<WarehouseItem> boxes = new List<WarehouseItem>();



		foreach (var wI in mvWarehouseItem) {
			if (wI.IsImpact) {
				impacts.Add (wI);
			} else if (wI.IsInternalModule) {
				bodies.Add (wI);
			} else if (wI.IsBox) {
				boxes.Add (wI);

			} else {
				var module = StaticPropertiesItem.GetModule (wI.ModuleId);
				if (module == null) {
					impacts.Add (wI);
				} else {
					
					switch (module.ModuleType) {

						case (ModuleType.BODY):
							bodies_.Add (wI);
							break;
						case (ModuleType.CHASIS):
							chassis.Add (wI);
							break;
						case (ModuleType.GUN):
							weapons.Add (wI);
							break;
						case (ModuleType.HAND):
							manipulators.Add (wI);
							break;
						case (ModuleType.SCANNER):
							radars.Add (wI);
							break;
						case (ModuleType.MINE):
							weapons.Add (wI);
							break;
						case (ModuleType.SHIELD):
							bodies.Add (wI);
							break;

					}
				}
			}

		}


		// Module groups use SortElelements; boxes keep their input order.
		bodies.Sort (SortElelements);

		chassis.Sort (SortElelements);

		bodies_.Sort (SortElelements);

		manipulators.Sort (SortElelements);

		weapons.Sort (SortElelements);

		radars.Sort (SortElelements);

		// Impacts are ordered by Name ascending, unlike the module groups.
		impacts.Sort (delegate(WarehouseItem emp1, WarehouseItem emp2) {

			return emp1.Name.CompareTo (emp2.Name);

		});



		// The result is a new list; the caller's list is not reordered.
		mvWarehouseItem = new List<WarehouseItem> ();

		mvWarehouseItem.AddRange (impacts);

		mvWarehouseItem.AddRange (bodies);

		mvWarehouseItem.AddRange (chassis);

		mvWarehouseItem.AddRange (bodies_);

		mvWarehouseItem.AddRange (manipulators);

		mvWarehouseItem.AddRange (weapons);

		mvWarehouseItem.AddRange (radars);

		mvWarehouseItem.AddRange (boxes);



		return mvWarehouseItem;



	}

	/// <summary>
	/// Orders by static Tier descending, then Rate descending, then Name descending. For example,
	/// tier 3 comes before tier 2, and with equal tiers rate 10 comes before rate 5.
	/// </summary>
	public static int SortElelements (WarehouseItem x, WarehouseItem y)
	{
		var module_x = StaticPropertiesItem.GetModule(x.ModuleId);
		var module_y = StaticPropertiesItem.GetModule(y.ModuleId);

		int Tier = module_y.Tier.CompareTo(module_x.Tier);

		if (Tier == 0) {

			int Rate = module_y.Rate.CompareTo(module_x.Rate);

			if (Rate == 0) {

				return y.Name.CompareTo (x.Name);

			} else {

				return Rate;

			}

		} else {
			return Tier;
		}

	}
}
