/*
 * Shows a list of warehouse items and tracks which one is highlighted. Init copies the items, then
 * Update creates one list entry per frame and re-sorts the panel after each. Clicks and
 * double-clicks on an entry move the highlight and report the item through OnModuleSelect or
 * OnModuleDoubleSelect. GetSelectedModule returns the highlighted entry's item.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Events;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

/*
 * Схемы
 */
public class Schemes : MonoBehaviour {

	public WBPanel WbPanel;
	public GameObject ModuleInfoPrefab;

	public Action<WarehouseItem> OnModuleSelect;
	public Action<WarehouseItem> OnModuleDoubleSelect;

	public WarehouseItem GetSelectedModule()
	{
		if (_prevSelected != null)
		{
			return _prevSelected.Module;
		}

		return null;
	}

	/// <summary>
	/// Items are created one per frame in Update rather than all at once. The list is copied,
	/// and Clear empties that copy.
	/// </summary>
	public void Init(List<WarehouseItem> modules)
	{
        NGUITools.SetActiveSelf(gameObject, true);
		
        Clear();
		WbPanel.Init();
		WbPanel.Clear();

		_items = new List<WarehouseItem>(modules);
		_moduleIndex = 0;
		_isNeedCreateItem = true;
	}

	private int _moduleIndex;
	private List<WarehouseItem> _items;

	/// <summary>
	/// While _isNeedCreateItem is set, each frame adds the item at _moduleIndex, and the flag is
	/// cleared once the index reaches the count. Because Clear empties _items, a Clear during the
	/// build stops creation on the next frame.
	/// </summary>
	public void Update()
	{
		if (_isNeedCreateItem)
		{
			if (_moduleIndex >= _items.Count)
			{
				_moduleIndex = 0;
				_isNeedCreateItem = false;
				return;
			}

			CreateItem(_items[_moduleIndex]);
			_moduleIndex++;
		}
	}

	private void CreateItem(WarehouseItem module)
	{
		GameObject prefab = NGUITools.AddChild(WbPanel.gameObject, ModuleInfoPrefab);
		UIEventListener.Get(prefab).onClick = OnSelect;
		UIEventListener.Get(prefab).onDoubleClick = OnDoubleClick;
		
		SchemeItemController schemeItemController = prefab.GetComponent<SchemeItemController>();
		schemeItemController.Init(module);
		schemeItemController.name = "_A_"+_moduleIndex.ToString();
		
		WbPanel.AddChild(prefab);
		Reposition();
	}

	/// <summary>
	/// A double-click moves the highlight the same way a click does. It plays its own sound and
	/// reports the item only when OnModuleDoubleSelect is set.
	/// </summary>
	private void OnDoubleClick(GameObject go)
    {
        if (go == _prevSelected)
        {
            return;
        }

        if (_prevSelected != null)
        {
            _prevSelected.Selected = false;
        }

        _prevSelected = go.GetComponent<SchemeItemController>();
        _prevSelected.Selected = true;

        if (OnModuleDoubleSelect != null)
        {
			SoundButton.PlaySound("BUTTON_SOUND_ID_13");
			
			OnModuleDoubleSelect(_prevSelected.Module);
		}
	}

    private void Reposition()
	{
		WbPanel.Sort();
	}

	/// <summary>
	/// _prevSelected is not reset here, so GetSelectedModule keeps returning the last highlighted
	/// item.
	/// </summary>
	public void Clear()
	{
		WbPanel.Clear();

		if (_items != null)
		{
			_items.Clear();
		}
	}

	private SchemeItemController _prevSelected;
	private bool _isNeedCreateItem;

	void OnSelect(GameObject go)
    {
        if (go == _prevSelected)
        {
            return;
        }

        if (_prevSelected != null)
        {
            _prevSelected.Selected = false;
        }

        _prevSelected = go.GetComponent<SchemeItemController>();
        _prevSelected.Selected = true;

		SoundButton.PlaySound("BUTTON_SOUND_ID_1");

        if (OnModuleSelect != null)
        {
            OnModuleSelect(_prevSelected.Module);
        }
    }

	public void Hide()
    {
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
