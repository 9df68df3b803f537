/*
 * Runs the scheme-picking screen. SelectScheme stores the caller's callback, wires the three
 * buttons and asks the game connection's production service for counts of researched modules.
 * InitItems turns those counts into a category tree for ContentItems and shows this screen in
 * place of MainScene. Picking a category in UpdateSchemes requests that category's items, which
 * UpdateSchemesList sorts and passes to Schemes. The chosen item, or null when the screen is
 * closed, goes back through the stored callback, so SelectScheme must run before any later step
 * because it sets both _production and _onSelect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Events;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;

/*
 * Контроллер выбора схемы
 */
public class SchemeSelectorController : MonoBehaviour
{
	public GameObject MainScene;

	public SchemeDetailController DetailController;

	public ContentItems ContentItems;

	public Schemes Schemes;

	public GameObject DetailsBtn;

	public GameObject SelectBtn;

	public GameObject CloseBtn;

	/// <summary>
	/// Set by SelectScheme; it receives the picked item, or null when the user closes the screen.
	/// </summary>
	private Action<WarehouseItem> _onSelect;

	private ProductionService _production;

	public void SelectScheme(Action<WarehouseItem> onSelect)
	{
		Net.Galreto.Warbots.Server.Connection.Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		_production = connection.ProductionService;

		_onSelect = onSelect;

		UIEventListener.Get(DetailsBtn).onClick = delegate (GameObject go)
		{
			ShowDetails();
		};

		UIEventListener.Get(SelectBtn).onClick = delegate (GameObject go)
		{
			Select();
		};

		UIEventListener.Get(CloseBtn).onClick = delegate (GameObject go)
		{
			Close();
		};

		// The counts are delivered to InitItems through this callback, and InitItems decides
		// whether the screen is shown at all; nothing is made visible here.
		_production.GetSchemesCount(InitItems);

		// A double-click on a list entry picks it and closes the screen in one step, without the
		// Select button.
		Schemes.OnModuleDoubleSelect = OnModuleDoubleSelect;
	}

	private void OnModuleDoubleSelect(WarehouseItem warehouseItem)
	{
		Hide();

		if (_onSelect != null)
		{
			_onSelect(warehouseItem);
		}


	}

	/// <summary>
	/// Closing without a pick still calls the callback with null, so the caller learns that the
	/// screen was dismissed.
	/// </summary>
	private void Close()
	{
		Hide();

		if (_onSelect != null)
		{
			_onSelect(null);
		}
	}

	private void ShowDetails()
    {
		// The selection is read from the Schemes list at click time, and this class keeps no copy
		// of it.
		WarehouseItem selected = Schemes.GetSelectedModule();

		if (selected != null)
        {
			DetailController.Show(selected);
        } else
        {
			MsgBox.ShowInfo(Localization.Localize("SCHEME_NOT_SELECTED"), MsgBoxButtons.OK);
		}
    }

	private void Select()
    {
		Hide();

		WarehouseItem selected = Schemes.GetSelectedModule();

		if (selected == null)
		{
			MsgBox.ShowInfo(Localization.Localize("SCHEME_NOT_SELECTED"), MsgBoxButtons.OK);
			return;
		}

		if (_onSelect != null)
		{
			_onSelect(selected);
		}
	}

	void Hide()
	{
		Schemes.Hide();
		gameObject.SetActive(false);
		MainScene.SetActive(true);
	}

	void Show()
	{
		gameObject.SetActive(true);
		MainScene.SetActive(false);
	}

	/// <summary>
	/// Handles the no-schemes message box: the positive button loads the research deck level, and
	/// any other answer hides the screen.
	/// </summary>
	void OnNoResearchedMsg(bool submit)
	{
		if (submit)
		{
			Decks.LoadDeckLevel("RESEARCH");
		} else
		{
			Hide();
		}
	}

	/// <summary>
	/// A category key is added only when its count is positive, and the chassis and weapon keys get
	/// sub-keys from their per-type counts. These keys must match the cases in UpdateSchemes, which
	/// turns a chosen key into a server request. When the total is zero, the screen is never shown
	/// and a message box offers the research screen instead.
	/// </summary>
	void InitItems(ModulesCount modulesCount)
	{
		if (modulesCount.TotalModulesCount() == 0)
		{
			MsgBox.Show(new MsgBoxValue()
			{
                Type = MsgBoxType.WARN,
                Buttons = MsgBoxButtons.CUSTOM,
                Message = Localization.Localize("NO_RESEARCHED_SCHEMES_RESEARCH IT"),
                PositiveButtonMessage = Localization.Localize("RESEARCH_IT"),
                OnSubmit = OnNoResearchedMsg
			});
			return;
		}

		// During the tutorial step checked here, every count is zeroed except engineering guns,
		// which are set to 1. As a result, the tree built below can hold at most WEAPONS, with
		// only ENGINEERING under it.
		if (Context.IsActiveTutorial &&
			Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_3) )
        {
			modulesCount.ArtifactsCount = 0;
			modulesCount.BodiesCount = 0;
			modulesCount.ChasisCount = 0;
			foreach (var chasisTypeModulesCount in modulesCount.ChasisTypeModulesCount) chasisTypeModulesCount.Count = 0;
			modulesCount.ScannersCount = 0;
			modulesCount.HandsCount = 0;
			modulesCount.ImpactsCount = 0;
			modulesCount.InternalModulesCount = 0;
			foreach (var gunTypeModulesCount in modulesCount.GunTypeModulesCount)
			{
				gunTypeModulesCount.Count = 0;
				if (gunTypeModulesCount.Type.Value == GunType.ИНЖЕНЕРНЫЙ)
					gunTypeModulesCount.Count = 1;
			}
		}

		Dictionary<string, List<string>> shemaCategories = new Dictionary<string, List<string>>();

		if (modulesCount.InternalModulesCount > 0)
		{
			shemaCategories.Add("MODULES", new List<string>());
		}

		if (modulesCount.ImpactsCount > 0)
		{
			shemaCategories.Add("IMPACTS", new List<string>());
		}

		if (modulesCount.BodiesCount > 0)
		{
			shemaCategories.Add("BODIES", new List<string>());
		}

		// Unlike the weapon loop below, chassis sub-keys are added for each listed type whatever
		// its own Count is.
		if (modulesCount.ChasisCount > 0)
		{
			shemaCategories.Add("CHASSIS", new List<string>());

			foreach (var chasisCount in modulesCount.ChasisTypeModulesCount)
			{
				switch (chasisCount.Type.Value)
				{
					case ChasisType.АНТИГРАВИТАЦИОННЫЕ:
						shemaCategories["CHASSIS"].Add("ANTIGRAV");
						break;
					case ChasisType.ГУСЕНИЧНЫЕ:
						shemaCategories["CHASSIS"].Add("TRAK");
						break;
					case ChasisType.ШАГОВЫЕ:
						shemaCategories["CHASSIS"].Add("STEPPER");
						break;
					case ChasisType.КОЛЕСНЫЕ:
						shemaCategories["CHASSIS"].Add("WHEEL");
						break;
				}
			}
		}

		if (modulesCount.ScannersCount > 0)
		{
			shemaCategories.Add("SCANNERS", new List<string>());
		}

		if (modulesCount.HandsCount > 0)
		{
			shemaCategories.Add("HANDS", new List<string>());
		}

		if (modulesCount.GunsCount > 0)
		{
			shemaCategories.Add("WEAPONS", new List<string>());

			// Types with a zero count are skipped, so empty weapon sub-categories never appear.
			foreach (var gunsCount in modulesCount.GunTypeModulesCount)
			{
				if (gunsCount.Count <= 0)
					continue;

				switch (gunsCount.Type.Value)
				{
					case GunType.ИНЖЕНЕРНЫЙ:
						shemaCategories["WEAPONS"].Add("ENGINEERING");
						break;
					case GunType.ЛУЧЕВОЙ:
						shemaCategories["WEAPONS"].Add("RAY");
						break;
					case GunType.ПУЛЕМЕТ:
						shemaCategories["WEAPONS"].Add("MACHINE_GUNS");
						break;
					case GunType.ПУШКА:
						shemaCategories["WEAPONS"].Add("CANNONS");
						break;
					case GunType.РАКЕТНАЯ_УСТАНОВКА:
						shemaCategories["WEAPONS"].Add("ROCKET_LAUNCHERS");
						break;
				}
			}
		}

		ContentItems.Init(shemaCategories);
		ContentItems.OnItemSelect = UpdateSchemes;
		// Show swaps this screen in for MainScene, and Hide swaps it back.
		Show();
	}

	/// <summary>
	/// The list is cleared first, so the previous category's items disappear before the new request
	/// answers. MODULES, and any key with no case here, makes no request and leaves the list empty.
	/// </summary>
	private void UpdateSchemes(string key)
    {
		Schemes.Clear();

		switch (key)
		{
			case "MODULES":
				break;
			case "BODIES":
				_production.GetResearchedBodies(UpdateSchemesList);
				break;
			case "TRAK":
				_production.GetResearchedChasis(ChasisType.ГУСЕНИЧНЫЕ, UpdateSchemesList);
				break;
			case "ANTIGRAV":
				_production.GetResearchedChasis(ChasisType.АНТИГРАВИТАЦИОННЫЕ, UpdateSchemesList);
				break;
			case "STEPPER":
				_production.GetResearchedChasis(ChasisType.ШАГОВЫЕ, UpdateSchemesList);
				break;
			case "WHEEL":
				_production.GetResearchedChasis(ChasisType.КОЛЕСНЫЕ, UpdateSchemesList);
				break;
			case "SCANNERS":
				_production.GetResearchedScanners(UpdateSchemesList);
				break;
			case "HANDS":
				_production.GetResearchedHands(UpdateSchemesList);
				break;
			case "ROCKET_LAUNCHERS":
				_production.GetResearchedGuns(GunType.РАКЕТНАЯ_УСТАНОВКА, UpdateSchemesList);
				break;
			case "MACHINE_GUNS":
				_production.GetResearchedGuns(GunType.ПУЛЕМЕТ, UpdateSchemesList);
				break;
			case "CANNONS":
				_production.GetResearchedGuns(GunType.ПУШКА, UpdateSchemesList);
				break;
			case "RAY":
				_production.GetResearchedGuns(GunType.ЛУЧЕВОЙ, UpdateSchemesList);
				break;
			case "ENGINEERING":
				_production.GetResearchedGuns(GunType.ИНЖЕНЕРНЫЙ, UpdateSchemesList);
				break;
			case "IMPACTS":
				_production.GetProductionableImpacts(UpdateSchemesList);
				break;
		}
	}

	private void UpdateSchemesList(List<WarehouseItem> items)
    {
		Log.Debug("scheme items received = " + items.Count);
		
		// The items are ordered by TransitStorageController.Sort before display, and Schemes.Init
		// replaces the current entries, so the response received last decides what the list shows.
		items = TransitStorageController.Sort(items);

		Schemes.Clear();
		Schemes.Init(items);
	}
}
