/*
 * Runs a two-level navigation menu: a main popup lists categories, and a sub popup lists the
 * scenes inside the chosen category. Start builds the fixed category table and selects the entries
 * that match the loaded scene. Only then does it attach the selection handlers and set _started.
 * Choosing a main entry refills the sub list and preselects its LoadKey entry. Choosing a sub
 * entry checks its optional CanLoadLevel predicate and loads its scene unless that scene is
 * already loaded.
 */
using Net.Galreto.Warbots.Logger;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NavigatorController : MonoBehaviour
{
	public WBUIPopupList MainItems;
	public WBUIPopupList SubItems;

	/// <summary>
	/// Main entries by key; MainItems is filled from these keys.
	/// </summary>
	private Dictionary<string, MainItem> _items = new Dictionary<string, MainItem>();
	private MainItem _curMainItem;
	private Item _curSubItem;

	private bool _started = false;

    private bool _skipMainSelect = false;
    private bool _skipSubSelect = false;

	/// <summary>
	/// Key is shown in the popup, and LoadLevel is the scene to load. CanLoadLevel, when set, can
	/// veto the load.
	/// </summary>
	public class Item
	{
		public string Key;
		public string LoadLevel;
		public Func<bool> CanLoadLevel;
	}

	/// <summary>
	/// LoadKey names the sub item preselected when this main entry is chosen. For example,
	/// MISSION_TERMINAL opens on MISSION_SELECTION.
	/// </summary>
	public class MainItem : Item
	{
		public string LoadKey;
		public Item[] Items;
	}

	public void Start()
	{
		Log.Info("######### NAVIGATOR ############");

		_items.Add("HANGAR", new MainItem() { 
			Key = "HANGAR", LoadKey = "HANGAR",
			Items = new Item[]{ 
				new Item(){ Key = "HANGAR", LoadLevel = "Hangar"}, 
				new Item(){ Key = "WAREHOUSE", LoadLevel="Warehouse" }
			}
		});

		_items.Add("CHAT", new MainItem() { 
			Key = "CHAT", LoadKey = "CHAT", 
			Items = new Item[]{ 
				new Item(){ Key = "CHAT", LoadLevel = "Chat"}
			}
		});

		_items.Add("MISSION_TERMINAL", new MainItem() { 
			Key = "MISSION_TERMINAL", LoadKey = "MISSION_SELECTION",
			Items = new Item[]{ 
				new Item(){ Key = "MISSION_SELECTION"	, LoadLevel = "Terminal"}, 
				new Item(){ Key = "MISSION_PREPARE"		, LoadLevel = "TerminalWarbots"}, 
				new Item(){ Key = "MISSIONS_VIEWER"		, LoadLevel = "MissionsViewer"},
				new Item(){ Key = "IMPACTS_SELECTION"	, LoadLevel = "ImpactsSelection"}
			}
		});
		
		MainItems.Items.Clear();
		foreach (var key in _items.Keys)
			MainItems.Items.Add(key);

		var level = Application.loadedLevelName;
		string mainKey = null, subKey = null;
		
		// Every scene that carries this navigator must be listed here; any other scene throws.
		// ImpactsSelection has its own sub item under MISSION_TERMINAL, so the lookup below finds
		// it.
		switch (level)
		{
			case "Hangar"			: mainKey = "HANGAR";			subKey = "HANGAR";			break;
			case "Terminal"			: mainKey = "MISSION_TERMINAL";	subKey = "MISSION_SELECTION";	break;
			case "TerminalWarbots"	: mainKey = "MISSION_TERMINAL";	subKey = "MISSION_PREPARE";	break;
			case "MissionsViewer"	: mainKey = "MISSION_TERMINAL";	subKey = "MISSIONS_VIEWER";	break;
			case "ImpactsSelection"	: mainKey = "MISSION_TERMINAL";	subKey = "IMPACTS_SELECTION";	break;
			case "Chat"				: mainKey = "CHAT"; 			subKey = "CHAT";			break;
			case "Warehouse"		: mainKey = "HANGAR"; 			subKey = "WAREHOUSE";	break;
			default: throw new SystemException ("failed for level " + level);
		}

		// Handlers are attached and _started is set only at the end of Start, so setting these
		// selections can't trigger navigation.
		var item = _items[mainKey];
		_curMainItem = item;
		MainItems.Selection = item.Key;
		
		var items = item.Items;
		SubItems.Items.Clear();
		if (items != null) 
		{
			Item subItem = null;
			foreach (var i in items) 
			{
				SubItems.Items.Add(i.Key);
				if (subKey.Equals(i.Key))
					subItem = i;
			}

			// subItem is the entry whose key equals the subKey chosen by the switch.
			SubItems.Selection = subItem.Key;
			_curSubItem = subItem;
		}
		else 
		{
			_curSubItem = null;
			SubItems.Items.Clear();
			SubItems.Selection = _curMainItem.Key;
		}

		Log.Debug("main = '{0}', sub = '{1}'", _curMainItem.Key, _curSubItem.Key);
			
		MainItems.OnSelectionChanged = OnMainItemSelect;
		SubItems.OnSelectionChanged = OnSubItemSelect;

		_started = true;
	}

	private void OnMainItemSelect(string mainItemKey)
	{
		Log.Debug("MainItemSelectionChanged");

        if (!_started)
            return;

        // The first main selection change after Start is swallowed and only flips _skipMainSelect.
        // Every later one is handled.
        if (!_skipMainSelect)
        {
            _skipMainSelect = true;
            Log.Debug("skip main select");
            return;
        }

		Log.Debug("on main item select. key = '{0}'", mainItemKey);

		SubItems.Items.Clear();

		Log.Debug("key = '{0}'", mainItemKey);
		// The sub list is rebuilt from the chosen entry, and _curSubItem becomes the item matching
		// LoadKey. A missing match is only logged.
		var currentMainItem = _items[mainItemKey];
		var items = currentMainItem.Items;
		_curSubItem = null;
		
		foreach (var item in items) 
		{
			SubItems.Items.Add(item.Key);
			if (currentMainItem.LoadKey != null && item.Key.Equals (currentMainItem.LoadKey))
				_curSubItem = item;
		}

		if (_curSubItem == null)
			Log.Warn("can't select _curSubItem for key '{0}'", currentMainItem.LoadKey);

		// _curMainItem is updated before SubItems.Selection so that a sub selection resolves
		// against the new entry's items.
		_curMainItem = currentMainItem;

		SubItems.Selection = _curSubItem.Key;
	}

	private void OnSubItemSelect(string subItemKey)
	{
		Log.Debug("SubItemSelectionChanged");

		if (!_started)
			return;

		Log.Debug("on sub item select. key = '{0}'", subItemKey);

		// The previous key is kept so that a vetoed choice can restore the old selection.
		var storedKey = _curSubItem.Key;

		_curSubItem = null;
		foreach (var item in _curMainItem.Items) 
		{
			if (subItemKey.Equals(item.Key)) 
			{
				_curSubItem = item;
				break;
			}
		}

		// Every Item built in Start leaves CanLoadLevel null, so loading is never vetoed for these
		// entries.
		var canLoadLevel = _curSubItem.CanLoadLevel;
		if (canLoadLevel != null)
		{
			var réponse = canLoadLevel();
			if (!réponse)
			{
				Log.Debug("can't load level '{0}'", _curSubItem.LoadLevel);
				SubItems.Selection = storedKey; // Rollback
				return;
			}
		}
		else
		{
			Log.Debug("predicate not defined");
		}

		// Selecting the entry for the scene that is already loaded doesn't reload it.
		if (!(_curSubItem.LoadLevel.Equals (Application.loadedLevelName)))
			LoadLevel();
	}

	private void LoadLevel()
	{
		Log.Debug("try to load level '{0}'",  _curSubItem != null ? _curSubItem.LoadLevel : "null");
		Application.LoadLevel(_curSubItem.LoadLevel);
	}
}
