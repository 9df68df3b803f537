/*
 * Fills a single scene selector with the localized names of the top-level scenes and loads the
 * chosen scene through Decks.LoadDeckLevel. The scene tables are static and built once by
 * InitScenes. It first registers key-to-scene pairs, then re-keys both the dictionary and the list
 * by their localized strings. The selector's values and the lookup in OnLevelSelected therefore
 * use the same localized text.
 */
using Net.Galreto.Warbots.Logger;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewNavigationController : MonoBehaviour
{
	public PopupController LevelSelector;

	/// <summary>
	/// Maps a localized display name to a scene name once InitScenes has run.
	/// </summary>
	private static Dictionary<string, string> _allLevels = null;
	private static List<string> _generalLevels = null;

	static string loc(string locKey)
	{
		return Localization.Localize (locKey);
	}

	static void InitScenes()
	{
		if (_allLevels != null && _generalLevels != null)
			return; // already initialized

		// Scenes
		_allLevels = new Dictionary<string, string>();
		_allLevels.Add("HANGAR", 			"Hangar");
		_allLevels.Add("CONSTRUCTOR", 		"Constructor");
		_allLevels.Add("CHAT", 				"Chat");
		_allLevels.Add("WAREHOUSE", 		"Warehouse");
		_allLevels.Add("MISSIONS", 			"Terminal");
		_allLevels.Add("MISSION_PREPARE", 	"TerminalWarbots");
		_allLevels.Add("TERMINAL_WARBOT", 	"TerminalWarbots");
		_allLevels.Add("PANELS", 			"Panels");
		_allLevels.Add("PRODUCTION", 		"Production");
		_allLevels.Add("MISSION_PREPARATION", "MissionPreparation");
		_allLevels.Add("BRIDGE", 			"Bridge");
		_allLevels.Add("RESEARCH",			"Research");
		_allLevels.Add("MISSION", 			"MissionResult");
		_allLevels.Add("BATLE_IN_ARENA", 	"Rating");

		// Top level scenes
		_generalLevels = new List<string>();
		_generalLevels.Add("BRIDGE");
		_generalLevels.Add("HANGAR");
		_generalLevels.Add("WAREHOUSE");
		_generalLevels.Add("MISSIONS");
		_generalLevels.Add("BATLE_IN_ARENA");
		_generalLevels.Add("PRODUCTION");
		_generalLevels.Add("RESEARCH");

		// Add localisation
		var tmpLevels = _allLevels;
		_allLevels = new Dictionary<string, string>();
		// Dictionary.Add throws if two keys localize to the same string. Localization happens only
		// on the first call, so the names keep that call's language.
		foreach (var pair in tmpLevels)
			_allLevels.Add (loc(pair.Key), pair.Value);

		var tmpGenerals = _generalLevels;
		_generalLevels = new List<string>();
		foreach (var i in tmpGenerals)
			_generalLevels.Add (loc(i));
	}

	public void Start()
	{
		InitScenes();

		var currentLevel = Application.loadedLevelName;
		
		string currentLevelKey = null;
		// Reverse lookup of the loaded scene. TerminalWarbots is reached by two keys, and
		// whichever one the loop sees last wins. An unlisted scene leaves the key null.
		foreach (var pair in _allLevels)
		{
			if (currentLevel.Equals(pair.Value))
				currentLevelKey = pair.Key;
		}

		// Init LevelSelector
		LevelSelector.Items = _generalLevels;

		Log.Debug("LevelKey = '{0}'", currentLevelKey);
		LevelSelector.Selected = currentLevelKey;
		LevelSelector.OnItemSelected = OnLevelSelected;
	}

	private void OnLevelSelected(string selectedKey)
	{
		// selectedKey is a localized name, which matches how _allLevels was re-keyed.
		var targetLevel = _allLevels[selectedKey];

		Log.Debug("level '{0}' selected. load level '{1}'", selectedKey, targetLevel);
		
		Decks.LoadDeckLevel(targetLevel);
	}
}
