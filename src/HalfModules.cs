/*
 * Fills a table with impact tiles, one per frame, and keeps the player's selection of at most
 * MaxCountImpacts tiles. Init stores the items and starts creation, and Update adds tiles until
 * the list runs out. SetSelectImpacts supplies ids to preselect and must run before tiles are
 * added. Clicks toggle selection through OnSelect, and GetSelectImpacts returns the live selection
 * list.
 */
using System;
using System.Collections.Generic;
using HalfMode;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class HalfModules : MonoBehaviour {
	private const int MaxCountImpacts = 5;
	
	public UIDraggableCameraReposition UIDCamReposition;
	public UIDraggableCamera DCam;
	
	public UITable Container;
	public GameObject ModuleInfoPrefab;
	
	public Action<WarehouseItem> OnModuleSelect;
	
	private bool _needToCreate;
	public bool NeedToCreate {
		get {
			return _needToCreate;
		}
		set {
			_needToCreate = value;
		}
	}
	private int _idx = 0;
	
	private List<WarehouseItem> _items;
	private List<string> mvNameSelectedItem;
	private List<HalfModuleInfo> mvSelectedItem;
	
	public void Init(List<WarehouseItem> modules)
	{
		NGUITools.SetActiveSelf(gameObject, true);
		Clear();		
		_items = modules;
		_idx = 0;
		_needToCreate = true;
	}
	
	public void Update()
	{
		// _needToCreate stays false until Init runs, and the && keeps _items from being read
		// before then. For 12 items the tiles appear over 12 frames, and the flag clears on the
		// 13th.
		if(_needToCreate && _idx < _items.Count)	
		{
			AddModule();
			_idx++;
		}
		else
		{
			_needToCreate = false;
		}
	}
	
	private void AddModule()
	{
		WarehouseItem module = _items[_idx];
		var go = NGUITools.AddChild(Container.gameObject, ModuleInfoPrefab);
		
		UIEventListener.Get(go).onClick = OnSelect;
		
		go.GetComponent<UIDragCamera>().draggableCamera = DCam;
		var localComp = go.GetComponent<HalfModuleInfo>();
		localComp.Init(module, true);
		
		// Preselection does not check MaxCountImpacts; only clicks handled in OnSelect enforce the
		// limit.
		if(mvNameSelectedItem.Contains(localComp._module.Id))
		{
			mvSelectedItem.Add(localComp);
			localComp.Selected = true;
		}
		
		Container.Reposition();
		UIDCamReposition.Reposition();
	}
	
	/// <summary>
	/// Hides existing tiles instead of destroying them, and starts a new selection list while
	/// leaving the old list object unchanged.
	/// </summary>
	public void Clear()
	{
		mvSelectedItem = new List<HalfModuleInfo>();
		
		for(int i = 0; i < Container.transform.childCount; i++)
		{
			var go = Container.transform.GetChild(i).gameObject;
			go.SetActive(false);
		}
	}

	public void SetSelectImpacts(List<string> nameWarbots)
	{
		mvNameSelectedItem = new List<string>();
		mvNameSelectedItem.AddRange(nameWarbots);
	}
	
	public List<HalfModuleInfo> GetSelectImpacts()
	{
		return mvSelectedItem;
	}

	void OnSelect(GameObject _slot)
	{
		if(_slot == null || _slot.GetComponent<HalfModuleInfo>() == null)
		{
			return;
		}
		
		HalfModuleInfo moduleInfo = _slot.GetComponent<HalfModuleInfo>();
		
		foreach(HalfModuleInfo mod in mvSelectedItem)
		{
			if(mod == moduleInfo)
			{
				mod.Selected = false;
				// Returning right after Remove stops the foreach before it advances over the
				// changed list, which a List enumerator would reject with an exception.
				mvSelectedItem.Remove(moduleInfo);

				return;
			}
		}
		// With five tiles selected, a click on a sixth does nothing, while clicking a selected
		// tile frees a place.
		if(mvSelectedItem.Count >= MaxCountImpacts){
			return;
		}
		mvSelectedItem.Add(moduleInfo);
		moduleInfo.Selected = true;

	}
	
	public void Hide()
	{
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
