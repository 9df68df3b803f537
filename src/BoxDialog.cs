/*
 * Shows the contents of one bonus box as a panel of module cards and moves them to the warehouse
 * through the game connection's transit storage service. Init fills the panel. Clicks toggle
 * selection, the transfer button sends the selected ids, a double click sends one card, and the
 * all button sends the whole box. The isTransit flag blocks new requests until the done or error
 * callback clears it, and modulesForDelete holds the cards a pending move will remove. Results go
 * back to the TransitStorageController, which is reinitialised whenever the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;

public class BoxDialog : MonoBehaviour
{
	public GameObject transitStorageController;
	public GameObject Mask;
	public GameObject InWarehouseButton;
	public GameObject AllInWarehouseButton;
	public GameObject CloseButton;
	public WBPanel WbPanel;
	public GameObject prefab;
    private GameObject CurrentObject;
    private int IndexBox;
    private List<GameObject> modulesForDelete;
    /// <summary>
    /// Set once a move request is sent and cleared by its callback. While it is true the transfer
    /// handlers return at once, so a second request cannot replace modulesForDelete before
    /// ActionDone uses it.
    /// </summary>
    private bool isTransit = false;
	void Start()
	{
	}

	void Update()
	{
		
	}

	public void Show(bool Isshow)
	{
		NGUITools.SetActive(gameObject, Isshow);
		NGUITools.SetActive(Mask, Isshow);
		// The transfer button is hidden on every show or hide and appears again only after a card
		// is clicked.
		InWarehouseButton.SetActive(false);
	}

	public void Init(int indexBox, List<WarehouseItem> items)
	{
        IndexBox = indexBox;
        CurrentObject = null;
		Show(true);

		UIEventListener.Get(InWarehouseButton).onClick = OnClickInWarehouseButton;
		UIEventListener.Get(AllInWarehouseButton).onClick = OnClickAllInWarehouseButton;
		UIEventListener.Get(CloseButton).onClick = OnClickCloseButton;

		WbPanel.Init();
		WbPanel.Clear();

		items = TransitStorageController.Sort(items);

		foreach (WarehouseItem item in items)
		{
			GameObject prefabGui = NGUITools.AddChild(WbPanel.gameObject, prefab);
			prefabGui.GetComponent<ModuleInfo>().Init(item,true);
			prefabGui.transform.localScale = new Vector3(0.7f,0.7f,1f);
			UIEventListener.Get(prefabGui).onClick = OnClickItem;
            UIEventListener.Get(prefabGui).onDoubleClick = OnDoubleClickItem;
		    
			WbPanel.AddChild(prefabGui);
		}

        // A newly opened box starts with no request in flight.
        isTransit = false;
	}

    private void OnClickAllInWarehouseButton(GameObject go)
    {
        if (isTransit) return;

        var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        var service = connection.TransitStorageService;
        // Unlike the selection paths, this leaves modulesForDelete untouched, because MovieAllDone
        // closes the dialog instead of removing cards one by one.
        service.MoveAllItemsFromBonusBoxToWarehouse(IndexBox, MovieAllDone, MovieAllError);

        isTransit = true;
    }

    private void MovieAllError(string error)
    {
        isTransit = false;
        transitStorageController.GetComponent<TransitStorageController>().ActionError(error);
    }

    private void MovieAllDone(long capacity, long freeCells)
    {
        transitStorageController.GetComponent<TransitStorageController>().SetCapacity(capacity, freeCells);
        isTransit = false;
        Show(false);
        transitStorageController.GetComponent<TransitStorageController>().Init();
    }

    private void OnDoubleClickItem(GameObject go)
    {
        if (isTransit) return;

                var scheme = new List<string>();
                var impact = new List<string>();

                modulesForDelete = new List<GameObject>();

                string Id = go.GetComponent<ModuleInfo>()._module.Id;

                // Impact modules and schemes travel in separate id lists, and this card goes into
                // exactly one of them.
                if (go.GetComponent<ModuleInfo>()._module.IsImpact)
                {
                    impact.Add(Id);
                }
                else
                {
                    scheme.Add(Id);
                }
            
                modulesForDelete.Add(go);

                var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
                var service = connection.TransitStorageService;
                service.MoveItemsFromBonusBoxToWarehouse(IndexBox, scheme, impact, ActionDone, ActionError);

                if (scheme.Count>0 || impact.Count>0)
                {
                    isTransit = true;
                }
    }

    private void OnClickItem(GameObject go)
	{
		if (go.GetComponent<ModuleInfo>() != null)
		{
			go.GetComponent<ModuleInfo>().Selected = !go.GetComponent<ModuleInfo>().Selected;
		}

		// Any click reveals the transfer button, even one that deselects the card.
		InWarehouseButton.SetActive(true);
	}

	private void OnClickCloseButton(GameObject go)
	{
		Show(false);
		transitStorageController.GetComponent<TransitStorageController>().Init();
	}

    private void OnClickInWarehouseButton(GameObject go)
	{
        if (isTransit) return;

        var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		var service = connection.TransitStorageService;

	    var list = WbPanel.GetChilds();

        var scheme = new List<string>();
        var impact = new List<string>();

	    // Replaced for each request. It holds the selected cards so ActionDone can remove exactly
	    // the ones that were sent.
	    modulesForDelete = new List<GameObject>();

	    foreach (var go1 in list)
	    {
	        var Id = go1.GetComponent<ModuleInfo>()._module.Id;

	        if (go1.GetComponent<ModuleInfo>().Selected)
	        {
	            if (go1.GetComponent<ModuleInfo>()._module.IsImpact)
	            {
	                impact.Add(Id);
	            }
	            else
	            {
	                scheme.Add(Id);
	            }
            
                modulesForDelete.Add(go1);
	        }
	    }

        service.MoveItemsFromBonusBoxToWarehouse(IndexBox, scheme, impact, ActionDone, ActionError);
        isTransit = true;
	}

    private void ActionError(string s)
    {
        isTransit = false;
        transitStorageController.GetComponent<TransitStorageController>().ActionError(s);
    }

    private void ActionDone(long capacity, long freeCells)
    {
		Debug.LogError("Done");
        transitStorageController.GetComponent<TransitStorageController>().SetCapacity(capacity, freeCells);

        // Each moved card is removed from the panel's list and destroyed, then the panel is
        // re-sorted.
        foreach (var go in modulesForDelete)
	    {
			WbPanel.DeleteOneChild(go);
			Destroy(go);
	    }

		WbPanel.Sort();

        isTransit = false;
			// When the last card has gone the box is empty, so the dialog closes and the storage
			// view is rebuilt.
			if (WbPanel.Count <= 0)
			{
				Show(false);
				transitStorageController.GetComponent<TransitStorageController>().Init();
			}
		}
	}
