/*
 * Runs a warehouse picker panel: the player chooses a module for one slot of a robot and sees how
 * the robot's stats would change. Show wires the buttons and the module list callbacks, then, if
 * the game connection is logged in, asks the warehouse service for module counts. The reply passes
 * through UpdateWarehouseItems and UpdateItems into a category list, and choosing a category in
 * OnItemSelect fetches that category's items into the module list through
 * OnWarehouseItemsReceived. Clicking an item calls ShowModuleSpecDiffs, which writes check values
 * that compare the item with mCurrentItem. Install, close and exit report through OnModuleSelected
 * or OnUnistallModule, and Hide then clears the preview and fires onExit.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;
using ConnectionManager = Net.Galreto.Warbots.Server.ConnectionManager;

public class WarehouseHangarNewController : MonoBehaviour
{
	public GameObject CloseButton;

	public NewHangarModules Modules;
	public ConstructorContentItems Items;
	public GameObject DetailsBtn;
	public GameObject InstallBtn;
	public GameObject ExitButton;
	
	/// <summary>
	/// Set from the game connection in Show and cleared in OnDestroy. Every item request in
	/// UpdateModulesFromWarehouse goes through it, so Show must have reached a logged-in connection
	/// before any category can be loaded.
	/// </summary>
	public global::WarehouseService _warehouseSvc;

    public global::WarbotInfoController WarbotInfoController;

    public DetailDialogController Details;

	/// <summary>
	/// Category pair last chosen in the list. The top key is the group, and UpdateItems only ever
	/// builds "WAREHOUSE". The bottom key is one of the subcategory keys that
	/// UpdateModulesFromWarehouse switches on. UpdateModules uses the pair to reload.
	/// </summary>
	private string _topKey;
	private string _bottomKey;

	/// <summary>
	/// Called with the chosen item on install. It is also called with a null item when the panel is
	/// closed or exited, or when OnWarning runs.
	/// </summary>
	public Action<TargetModule, WarehouseItem> OnModuleSelected;
	/// <summary>
	/// Called with the installed item, not the chosen one, when the player installs the empty "_"
	/// entry.
	/// </summary>
	public Action<TargetModule, WarehouseItem> OnUnistallModule;

	/// <summary>
	/// Slot being edited. It selects the categories in GetAvailableItems and the removal branch in
	/// ShowModuleSpecDiffs.
	/// </summary>
	private TargetModule _target;

	/// <summary>
	/// Holds the last count reply for one use only. UpdateItems sets it back to null, so a second
	/// call does nothing until a new reply arrives.
	/// </summary>
	private ModulesCount _warehouseModulesCount;

	public Action onExit;

    /// <summary>
    /// Module now in the slot, or null. ShowModuleSpecDiffs uses it as the baseline that a
    /// candidate's values replace.
    /// </summary>
    public WarehouseItem mCurrentItem;

	/// <summary>
	/// Invoked from Show only when the target is InternalModule and the connection is logged in.
	/// </summary>
	public Action OnGetInformationInternalModule;

	
	/// <summary>
	/// The null check covers the case where Show returned before setting the service because the
	/// connection was not logged in.
	/// </summary>
	public void OnDestroy()
	{
		if (_warehouseSvc != null) 
		{
			_warehouseSvc.Clear();
			_warehouseSvc = null;
		}
	}

	/// <summary>
	/// Listeners are assigned with =, not +=, so calling Show again replaces the handlers and does
	/// not stack them. The module list is cleared before the login check. Without a login no counts
	/// are requested, so UpdateItems never runs and the panel is never activated by this call.
	/// </summary>
	public void Show(TargetModule target, WarehouseItem currentItem)
	{
		_target = target;
        mCurrentItem = currentItem;

		// start details button
		UIEventListener.Get(DetailsBtn).onClick = delegate(GameObject go) { ShowSelectedModuleDetails(); };

		//install button
		UIEventListener.Get(InstallBtn).onClick = delegate(GameObject go) { InstallSelectedModule(); };

		//close button
		UIEventListener.Get(CloseButton).onClick = delegate(GameObject go)
		{
			// Close and exit report a null item, meaning the slot is left as it was, and then hide
			// the panel.
			if (OnModuleSelected != null)
				OnModuleSelected(_target, null);				
			Hide();
		};

		UIEventListener.Get(ExitButton).onClick = delegate(GameObject go)
		{
            if (OnModuleSelected != null)
                OnModuleSelected(_target, null);
			Hide();
		};

		// init module adapter
		this.Modules.Clear();
		// A single click only previews stat differences. A double click installs through
		// DoubleClickForModule.
		this.Modules.OnModuleSelect = ShowModuleSpecDiffs;
		this.Modules.OnModuleDoubleClick = DoubleClickForModule;

		var connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		if (!connection.IsLogined)
		{
			return;
		}

		_warehouseSvc = connection.WarehouseService;
		// The reply arrives in UpdateWarehouseItems, which builds the category list and makes the
		// panel visible.
		_warehouseSvc.GetModulesCount(UpdateWarehouseItems, null);

		if (target == TargetModule.InternalModule && OnGetInformationInternalModule != null) {
			OnGetInformationInternalModule();
		}

		if (Net.Galreto.Warbots.Context.IsActiveTutorial) 
		{
			// During the tutorial step whose key list matches Tutorial_2, exit, details and close
			// are hidden. The install button is left active.
			if (Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2)) {
				ExitButton.SetActive(false);
				
				DetailsBtn.SetActive(false);
				CloseButton.SetActive(false);
			}
		}		
	}

	/// <summary>
	/// Order matters here. UpdateItems resets _topKey and _bottomKey to the first category when any
	/// exist, and FindAndSelect then selects that pair. If the list is empty, the earlier keys stay
	/// and are passed instead.
	/// </summary>
	private void UpdateWarehouseItems(ModulesCount count)
	{
		this._warehouseModulesCount = count;
		UpdateItems();
		this.Items.FindAndSelect(_topKey, _bottomKey);
        Debug.Log("UPDATE WAREHOUSE");				
	}
	
	/// <summary>
	/// Loads the "PRODUCTION" deck level only when submit is true. In both cases it reports no
	/// selection and hides the panel.
	/// </summary>
	private void OnWarning(bool submit)
	{
		
		if (submit)
		{
			
			Decks.LoadDeckLevel("PRODUCTION");
		}
		
		if (OnModuleSelected != null)
			OnModuleSelected(_target, null);
		Hide();
	}
	
	/// <summary>
	/// Builds a dictionary with at most one group, "WAREHOUSE", mapped to the keys from
	/// GetAvailableItems. An empty key list still initialises the list, with an empty dictionary.
	/// For example, a Guns target whose counts hold cannon and ray entries in that order gives
	/// {"WAREHOUSE": ["CANNONS", "RAY"]}, and _bottomKey becomes "CANNONS".
	/// </summary>
	public void UpdateItems()
	{
		if (_warehouseModulesCount == null)
		{
			return;
		}

		var dictionary = new Dictionary<string, List<string>>();
		var availableItems= GetAvailableItems(_warehouseModulesCount);
		if (availableItems.Count > 0)
		{
			dictionary.Add("WAREHOUSE", availableItems);
		}

        if (availableItems.Count > 0)
        {
            _topKey = "WAREHOUSE";
            _bottomKey = availableItems[0];
        }

		_warehouseModulesCount = null;

		// The handler is assigned before Init, so it is in place when the list is filled.
		Items.OnItemSelect = OnItemSelect;

		Items.Init(dictionary);

		// The panel is activated only here, after a count reply, not in Show.
		NGUITools.SetActiveSelf(gameObject, true);
	}
	
	
	
	/// <summary>
	/// Maps the target slot to category keys that UpdateModulesFromWarehouse understands. Chasis
	/// and Guns add one key per entry in the count list, in list order. Repeated types add repeated
	/// keys, and types not named in the switch add nothing. A null count list falls back to "WHEEL"
	/// or "CANNONS". Hands, LeftHand and RightHand all map to "HANDS". A target none of these
	/// checks match returns an empty list.
	/// </summary>
	List<string> GetAvailableItems(ModulesCount modulesCount)
	{
		var items = new List<string>();
		if (_target == TargetModule.Chasis)
		{
			if (modulesCount.ChasisTypeModulesCount != null)
			{
                foreach (var item in modulesCount.ChasisTypeModulesCount)
                {
                    switch (item.Type.Value)
                    {
                        case ChasisType.АНТИГРАВИТАЦИОННЫЕ:
                            items.Add("ANTIGRAV");
                            break;
                        
                        case ChasisType.ГУСЕНИЧНЫЕ:
                            items.Add("TRAK");
                            break;
                            
                        case ChasisType.ШАГОВЫЕ:
                            items.Add("STEPPER");
                            break;
                            
                        case ChasisType.КОЛЕСНЫЕ:
                            items.Add("WHEEL");
                            break;
                    }
                }
			}
			else
			{
				items.Add ("WHEEL");
			}
		}

		if (_target == TargetModule.Body)
		{
			items.Add ("BODIES");
		}

		if (_target == TargetModule.Hands || _target == TargetModule.LeftHand || _target == TargetModule.RightHand)
		{
			items.Add ("HANDS");
		}

		if (_target == TargetModule.Scanner)
		{
			items.Add ("SCANNERS");
		}

		if (_target == TargetModule.Guns)
		{
			if (modulesCount.GunTypeModulesCount != null)
			{
				foreach (var item in modulesCount.GunTypeModulesCount)
				{
					switch (item.Type.Value)
					{
					    case GunType.ИНЖЕНЕРНЫЙ:
							items.Add ("ENGINEERING");
                            break;

						case GunType.ЛУЧЕВОЙ:
							items.Add ("RAY");
							break;

						case GunType.ПУЛЕМЕТ:
							items.Add ("MACHINE_GUNS");
							break;

						case GunType.ПУШКА:
							items.Add ("CANNONS");
							break;

						case GunType.РАКЕТНАЯ_УСТАНОВКА:
							items.Add ("ROCKET_LAUNCHERS");
							break;
					}
                }
			}
			else
			{
				items.Add ("CANNONS");
			}
		}

		if (_target == TargetModule.InternalModule)
		{
			items.Add("MODULES");
		}

		return items;
	}

	/// <summary>
	/// Clears the module list first, so it stays empty until the reply reaches
	/// OnWarehouseItemsReceived. A key not named in the switch leaves the list empty and sends no
	/// request.
	/// </summary>
	void UpdateModulesFromWarehouse(string key)
	{
		Log.Debug("update modules from warehouse");
		this.Modules.Clear ();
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
			_warehouseSvc.GetScanners (OnWarehouseItemsReceived);
			break;

		case "HANDS":
			_warehouseSvc.GetHands (OnWarehouseItemsReceived);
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
		}
	}

    #region ColorStat

    /// <summary>
    /// Swap formula: check = current − installed + candidate. For example, a current weight of 120,
    /// an installed module of 30 and a candidate of 45 give 135.
    /// </summary>
    void SetCheckWeight(float WeightCurrentModule, float WeightCheckModule)
    {
        float current = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.CURRENT_WEIGHT);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.CURRENT_WEIGHT, (current - WeightCurrentModule) + WeightCheckModule);
    }

    /// <summary>
    /// Same swap formula, applied to the BODY value, which holds health points.
    /// </summary>
    void SetCheckHealthPoint(float healthCurrentModule, float healthCheckModule)
    {
        float current = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.BODY);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.BODY, (current - healthCurrentModule) + healthCheckModule);
    }

    /// <summary>
    /// Same swap formula for maximum damage. The log line prints the current total and both module
    /// values.
    /// </summary>
    void SetCheckWeaponMaxDamage(float weaponCurrentMaxDamage, float weaponCheckMaxDamage)
    {
        float current = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.MAX_DAMAGE);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_DAMAGE, (current - weaponCurrentMaxDamage) + weaponCheckMaxDamage);

        Debug.Log("CurrentMaxDamage := " + current + " current := " + weaponCurrentMaxDamage + " check := " + weaponCheckMaxDamage);
    }
    
    /// <summary>
    /// Only widens the range. The check value is written only when the candidate exceeds the
    /// current maximum. For example, current 50 and candidate 80 write 80, while candidate 30
    /// writes nothing and the value left by ResetAllValue stays.
    /// </summary>
    void SetCheckWeaponMaxDistance(float weaponCheckMaxDistance)
    {
        float current = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.MAX_DISTANCE);
        if (current < weaponCheckMaxDistance)
        {
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_DISTANCE, weaponCheckMaxDistance);
        }
    }

    /// <summary>
    /// Writes when the candidate is smaller than the current minimum, or when the current value is
    /// 0, which is treated here as not set. For example, current 0 and candidate 5 write 5.
    /// </summary>
    void SetCheckWeaponMinDistance(float weaponCheckMinDistance)
    {
        float current = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.MIN_DISTANCE);
        if (current > weaponCheckMinDistance || current == 0)
        {
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MIN_DISTANCE, weaponCheckMinDistance);
        }
    }

    /// <summary>
    /// For each of the four resistances: check = current − installed + candidate. A null installed
    /// resistance counts as 0, and a null candidate is replaced with a new AttackResistence. A true
    /// invert multiplies the candidate by 0, which previews removal only. For example, cold 10,
    /// installed 4 and candidate 6 give 12, or 6 when inverted.
    /// </summary>
    void SetCheckResistence(AttackResistence attackResistenceNow, AttackResistence attackResistenceCheck, bool invert)
    {
        if (attackResistenceCheck == null)
        {
            attackResistenceCheck = new AttackResistence();
        }

        float coldResistNow = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.COLD_RESIST);
        float fireResistNow = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.FIRE_RESIST);
        float physicResistNow = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.PHYSIC_RESIST);
        float poisonResistNow = WarbotInfoController.GetValue(WarbotInfoController.PropertiesEnum.POISON_RESIST);

        int coldResistCheck = attackResistenceCheck.Низкотемпературный * (invert ? 0 : 1);
        int fireResistCheck = attackResistenceCheck.Высокотемпературный * (invert ? 0 : 1);
        int physicResistCheck = attackResistenceCheck.Кинетический * (invert ? 0 : 1);
        int poisonResistCheck = attackResistenceCheck.Химический * (invert ? 0 : 1);

        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.COLD_RESIST, coldResistNow - (attackResistenceNow != null ? attackResistenceNow.Низкотемпературный : 0) + coldResistCheck);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.FIRE_RESIST, fireResistNow - (attackResistenceNow != null ? attackResistenceNow.Высокотемпературный : 0) + fireResistCheck);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.PHYSIC_RESIST, physicResistNow - (attackResistenceNow != null ? attackResistenceNow.Кинетический : 0) + physicResistCheck);
        WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.POISON_RESIST, poisonResistNow - (attackResistenceNow != null ? attackResistenceNow.Химический : 0) + poisonResistCheck);
    }

    /// <summary>
    /// Acts only when the installed item is a shield. It subtracts that shield's HealthPoints from
    /// the current SHIELD check value. It then sets CURRENT_ENERGY to the shield's Power plus the
    /// teleport energy, not to an adjusted total.
    /// </summary>
    void SetCheckInternalModule()
    {
        if (mCurrentItem != null && mCurrentItem.Instance != null)
        {
            if (mCurrentItem.Instance is ShieldModuleInstance)
            {
                int healthNow = ((ShieldModuleInstance) mCurrentItem.Instance).HealthPoints;
                int energyNow = ((ShieldModuleInstance)mCurrentItem.Instance).Power;

                float healthCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.SHIELD);
                float energyCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY);
                int teleportEnergy = WarbotInfoController.EnergyController.GetTeleportEnergy();

                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SHIELD, healthCheck - healthNow);
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY, energyNow + teleportEnergy);
            }
        }
    }

    #endregion

	/// <summary>
	/// Works in two phases after a reset. First, when the clicked item has no Instance (the "_"
	/// entry) and a module is installed, it previews removal for the current target. Those casts
	/// require mCurrentItem.Instance to be the type that matches _target. Second, the clicked
	/// instance's concrete type selects a branch that previews the swap against the installed
	/// module.
	/// </summary>
	public void ShowModuleSpecDiffs(WarehouseItem item)
	{
        // Reset comes first so check values from a previously clicked item do not carry over into
        // this preview.
        WarbotInfoController.ResetAllValue();

		var instance = item.Instance;

        float weightCurrentModule = 0;
        float healthCurrentModule = 0;
        AttackResistence attackResistence = null;

        Debug.Log("--------------------------------------------------");

        if(instance == null && mCurrentItem != null)
        {
            if(_target == TargetModule.Body)
            {
                BodyModuleInstance body = (BodyModuleInstance)mCurrentItem.Instance;

                // Removing the body zeroes the energy generation and rotation checks. Passing 0 as
                // the candidate then subtracts the installed weight and health, and the inverted
                // resistance call leaves only the removal.
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_ENERGY, 0);
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SPEED_ROTATION_BODY, 0);

                if (mCurrentItem != null)
                {
                    weightCurrentModule = ((BodyModuleInstance)mCurrentItem.Instance).Weight;
                    healthCurrentModule = ((BodyModuleInstance)mCurrentItem.Instance).HealthPoints;
                    attackResistence = ((BodyModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

                SetCheckWeight(weightCurrentModule, 0);
                SetCheckHealthPoint(healthCurrentModule, 0);

                SetCheckResistence(attackResistence, body.AttackResistence, true);
            }
            else if(_target == TargetModule.Chasis)
            {
                ChasisModuleInstance chasis = (ChasisModuleInstance)mCurrentItem.Instance;

                // Removing the chassis zeroes speed and both weight checks. Only health and
                // resistances are adjusted against the installed chassis.
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SPEED, 0);
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.WEIGHT, 0);
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_WEIGHT, 0);

                if (mCurrentItem != null)
                {
                    healthCurrentModule = ((ChasisModuleInstance)mCurrentItem.Instance).HealthPoints;
                    attackResistence = ((ChasisModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

                SetCheckHealthPoint(healthCurrentModule, 0);

                SetCheckResistence(attackResistence, chasis.AttackResistence, true);
            }
            else if(_target == TargetModule.Guns)
            {
                GunModuleInstance weapon = (GunModuleInstance)mCurrentItem.Instance;

                // The first two calls run while the baseline locals are still 0, so they give
                // current + (−installed value): the weapon's weight and health are subtracted.
                SetCheckWeight(weightCurrentModule, -weapon.Weight);
                SetCheckHealthPoint(healthCurrentModule, -weapon.HealthPoints);

                int damageMaxCurrentModule = 0;

                if (mCurrentItem != null)
                {
                    weightCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).Weight;
                    healthCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).HealthPoints;
                    damageMaxCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).MaxDamage;
                    attackResistence = ((GunModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

                SetCheckWeaponMaxDamage(damageMaxCurrentModule, 0);

                SetCheckWeaponMaxDistance(0);

                SetCheckWeaponMinDistance(10000000);

				SetCheckResistence(attackResistence, weapon.AttackResistence, true);
            }
            else if(_target == TargetModule.LeftHand || _target == TargetModule.RightHand)
            {
                // No slot-wide values are zeroed here. Because invert is false and the installed
                // resistance is passed on both sides, each resist check equals its current value
                // (now − x + x).
                HandModuleInstance handLeft = (HandModuleInstance)mCurrentItem.Instance;

                if (mCurrentItem != null)
                {
                    weightCurrentModule = ((HandModuleInstance)mCurrentItem.Instance).Weight;
                    healthCurrentModule = ((HandModuleInstance)mCurrentItem.Instance).HealthPoints;
                    attackResistence = ((HandModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

				SetCheckWeight(weightCurrentModule, 0);
				SetCheckHealthPoint(healthCurrentModule, 0);

				SetCheckResistence(attackResistence, handLeft.AttackResistence, false);
            }
            else if(_target == TargetModule.Scanner)
            {
                ScannerModuleInstance scanner = (ScannerModuleInstance)mCurrentItem.Instance;

                // Removing the scanner zeroes the view radius check. Weight and health are reduced
                // by the installed scanner's values.
                WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.RADIUS, 0);

                if (mCurrentItem != null)
                {
                    weightCurrentModule = ((ScannerModuleInstance)mCurrentItem.Instance).Weight;
                    healthCurrentModule = ((ScannerModuleInstance)mCurrentItem.Instance).HealthPoints;
                    attackResistence = ((ScannerModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

                SetCheckWeight(weightCurrentModule, 0);
                SetCheckHealthPoint(healthCurrentModule, 0);

                SetCheckResistence(attackResistence, scanner.AttackResistence, false);
            }
			else if(_target == TargetModule.InternalModule)
			{
				// Applies the installed shield's removal through SetCheckInternalModule, then
				// writes back the SHIELD and CURRENT_ENERGY check values that call produced.
				SetCheckInternalModule();

				float healthCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.SHIELD);
				float energyCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY);
				WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SHIELD, healthCheck);
				WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY, energyCheck);
			}
        }

		if (instance is BodyModuleInstance)
        {
            var body = (BodyModuleInstance)instance;
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_ENERGY, body.GeneratePower);
            // Rotation speed is converted from radians to degrees. For example, 1.5 rad/s shows as
            // about 85.9.
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SPEED_ROTATION_BODY, body.BodyRotateSpeed * Mathf.Rad2Deg);

			Debug.Log("generation power := " + body.GeneratePower);
            
            if (mCurrentItem != null)
            {
                weightCurrentModule = ((BodyModuleInstance)mCurrentItem.Instance).Weight;
                healthCurrentModule = ((BodyModuleInstance)mCurrentItem.Instance).HealthPoints;
                attackResistence = ((BodyModuleInstance)mCurrentItem.Instance).AttackResistence;
                if(attackResistence == null)
                {
                    attackResistence = new AttackResistence();
                }
            }

            SetCheckWeight(weightCurrentModule, body.Weight);
            SetCheckHealthPoint(healthCurrentModule, body.HealthPoints);

            SetCheckResistence(attackResistence, body.AttackResistence, false);
        }
        else if (instance is ChasisModuleInstance)
        {
            var chasis = (ChasisModuleInstance)instance;
            // LoadLimit fills both WEIGHT and MAX_WEIGHT. The chassis's own weight is not swapped;
            // only health and resistances are.
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SPEED, chasis.RoadSpeed);
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.WEIGHT, chasis.LoadLimit);
            WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.MAX_WEIGHT, chasis.LoadLimit);

            if (mCurrentItem != null)
            {
                healthCurrentModule = ((ChasisModuleInstance)mCurrentItem.Instance).HealthPoints;
                attackResistence = ((ChasisModuleInstance)mCurrentItem.Instance).AttackResistence;
                if (attackResistence == null)
                {
                    attackResistence = new AttackResistence();
                }
            }
            
            SetCheckHealthPoint(healthCurrentModule, chasis.HealthPoints);

            SetCheckResistence(attackResistence, chasis.AttackResistence, false);			
        }
        else
        {
            if (instance is GunModuleInstance)
            {
                // Damage uses the swap formula, for example 40 − 15 + 25 = 50. The two distance
                // checks can only widen the current attack range.
                var wepon = (GunModuleInstance)instance;
                float damageMaxCurrentModule = 0;
                if (mCurrentItem != null)
                {
                    weightCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).Weight;
                    healthCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).HealthPoints;
                    damageMaxCurrentModule = ((GunModuleInstance)mCurrentItem.Instance).MaxDamage;
                    attackResistence = ((GunModuleInstance)mCurrentItem.Instance).AttackResistence;
                    if (attackResistence == null)
                    {
                        attackResistence = new AttackResistence();
                    }
                }

                SetCheckWeight(weightCurrentModule, wepon.Weight);
                SetCheckHealthPoint(healthCurrentModule, wepon.HealthPoints);

                SetCheckWeaponMaxDamage(damageMaxCurrentModule, wepon.MaxDamage);

                SetCheckWeaponMaxDistance(wepon.MaxAttackDistance);         

                SetCheckWeaponMinDistance(wepon.MinAttackDistance);

				SetCheckResistence(attackResistence, wepon.AttackResistence, false);
            }
            else if (instance is HandModuleInstance)
            {
                // The installed resistance is not replaced when null here. SetCheckResistence
                // counts a null installed value as 0.
                var hand = (HandModuleInstance)instance;

				if (mCurrentItem != null)
                {
					weightCurrentModule = ((HandModuleInstance)mCurrentItem.Instance).Weight;
					healthCurrentModule = ((HandModuleInstance)mCurrentItem.Instance).HealthPoints;
					attackResistence = ((HandModuleInstance)mCurrentItem.Instance).AttackResistence;
                }
				
				SetCheckWeight(weightCurrentModule, hand.Weight);
				SetCheckHealthPoint(healthCurrentModule, hand.HealthPoints);

				SetCheckResistence(attackResistence, hand.AttackResistence, false);
			}
			else if (instance is ScannerModuleInstance)
			{
				var scanner = (ScannerModuleInstance)instance;
				WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.RADIUS, scanner.ViewRange);

				if (mCurrentItem != null)
                {
					weightCurrentModule = ((ScannerModuleInstance)mCurrentItem.Instance).Weight;
					healthCurrentModule = ((ScannerModuleInstance)mCurrentItem.Instance).HealthPoints;
					attackResistence = ((ScannerModuleInstance)mCurrentItem.Instance).AttackResistence;
                }
				
				SetCheckWeight(weightCurrentModule, scanner.Weight);
				SetCheckHealthPoint(healthCurrentModule, scanner.HealthPoints);

				SetCheckResistence(attackResistence, scanner.AttackResistence, false);
			}
			else if(instance is ShieldModuleInstance)
			{
                ShieldModuleInstance shield = (ShieldModuleInstance)instance;
				// SetCheckInternalModule first removes the installed shield's health from SHIELD,
				// and the candidate's health is added to that result. For example, 100 becomes 70
				// after removing 30, then 120 after adding 50. Energy becomes the candidate's
				// Power plus the teleport energy.
				SetCheckInternalModule();

				int healthNow = shield.HealthPoints;
				int energyNow = shield.Power;
				
				float healthCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.SHIELD);
				float energyCheck = WarbotInfoController.GetCheckValue(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY);
				int teleportEnergy = WarbotInfoController.EnergyController.GetTeleportEnergy();
				
				WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.SHIELD, healthCheck + healthNow);
				WarbotInfoController.SetCheck(WarbotInfoController.PropertiesEnum.CURRENT_ENERGY, energyNow + teleportEnergy);
			}
        }
	}


	/// <summary>
	/// Clears the stat preview before hiding, so the info panel does not keep values from the last
	/// clicked item. onExit fires last, after the panel and the module list are hidden.
	/// </summary>
	private void Hide()
	{
        WarbotInfoController.ResetAllValue();
		NGUITools.SetActiveSelf(gameObject, false);
		this.Modules.Hide(true);


		if(this.onExit != null)
			this.onExit();
	}

	/// <summary>
	/// Both keys are stored for any group, but only "WAREHOUSE" starts a fetch. topKey must not be
	/// null, because Equals is called on it.
	/// </summary>
	private void OnItemSelect(string topKey, string bottomKey)
	{
		Log.Debug ("topKey = {0}, bottomKey = {1}", topKey, bottomKey);
		_topKey = topKey;
		_bottomKey = bottomKey;
		if (topKey.Equals("WAREHOUSE"))
		{
			UpdateModulesFromWarehouse(bottomKey);
        }
	}
	
	/// <summary>
	/// Outside the tutorial, a placeholder with a null ModuleId and Instance and the name "_" is
	/// appended to the received list. InstallSelectedModule treats it as uninstall, and
	/// ShowModuleSpecDiffs treats it as a removal preview. It is added before Sort, so Sort decides
	/// where it appears.
	/// </summary>
	private void OnWarehouseItemsReceived(List<WarehouseItem> items)
	{			
		Log.Debug("received {0} items", items.Count);
		if (!Net.Galreto.Warbots.Context.IsActiveTutorial) {
			WarehouseItem _EmptyWarehouseItem = new WarehouseItem();
			_EmptyWarehouseItem.ModuleId = null;
			_EmptyWarehouseItem.Name = "_";
			_EmptyWarehouseItem.Instance = null;
			items.Add(_EmptyWarehouseItem);
		}
		items = TransitStorageController.Sort(items);	
		this.Modules.Init(items);
		this.Modules.IsConstructor = true;
	}
	
	/// <summary>
	/// Does nothing when no module is selected.
	/// </summary>
	private void ShowSelectedModuleDetails()
	{
		var item = Modules.GetSelectedModule();		
		if(item == null)
			return;
		
		Details.Init(item);
	}
	
	/// <summary>
	/// A selected item with a null ModuleId means uninstall. The installed item is reported only
	/// when both the handler and mCurrentItem are set. Any other item is reported as the new
	/// choice. The panel hides in every case except no selection.
	/// </summary>
	private void InstallSelectedModule()
	{
		var item = Modules.GetSelectedModule();		
		if(item == null)
			return;

		if(item != null && item.ModuleId == null)
		{
			if(OnUnistallModule != null && mCurrentItem != null)
			{
				OnUnistallModule(_target, mCurrentItem);
			}
		}
		else
		{
			if (OnModuleSelected != null)
				OnModuleSelected(_target, item);
		}
		
		Hide();
	}
	
	private void DoubleClickForModule(WarehouseItem item)
	{
		// Installs only when the double-clicked item is the same reference as the selected one. A
		// double click on any other item is ignored.
		if(item != Modules.GetSelectedModule())
			return;
		InstallSelectedModule();
	}

    /// <summary>
    /// Repeats the last category fetch through OnItemSelect, so the list reloads from the warehouse
    /// service. It does nothing until both keys have been set.
    /// </summary>
    public void UpdateModules()
    {
        if(!string.IsNullOrEmpty(_topKey) && !string.IsNullOrEmpty(_bottomKey))
        {
            OnItemSelect(_topKey, _bottomKey);
            Debug.Log("topKey := " + _topKey + " bottomKey := " + _bottomKey);
        }
    }
}
