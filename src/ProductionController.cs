/*
 * Runs the production screen: the user picks a scheme and a quantity, then produces units one at a
 * time. For each unit, ProduceProgessController runs a TIME_PRODUCTION-second timer, and its end
 * sends a single request to ProductionService. The success callback decrements the remaining
 * quantity and restarts the timer until none is left, then restores the idle UI. UpdatePrice
 * recomputes the price panel from the account's ore, gas and gold, and sets _enoughResources,
 * which gates starting. Production.ShowProduction stores a static scheme id and loads the scene,
 * and Start consumes that id. Tutorial keys advance at several of these steps.
 */
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-resource cost passed to the price panel for display.
/// </summary>
public class ResourcePrice {
    public ResourcePriceUnit Gas;
    public ResourcePriceUnit Ore;
    public ResourcePriceUnit Gold;

    public ResourcePrice() {
        
    }

    public ResourcePrice(ResourcePriceUnit gasUnit, ResourcePriceUnit oreUnit, ResourcePriceUnit goldUnit) {
        Gas = gasUnit;
        Ore = oreUnit;
        Gold = goldUnit;
    }
}

public class ResourcePriceUnit {
    /// <summary>
    /// The amount for this resource, or null when the resource is not part of the cost. NotEnough
    /// is true when the account holds less than Value.
    /// </summary>
    public long? Value;
    public bool NotEnough;

    public ResourcePriceUnit(long? value = null, bool notEnough = false) {
        Value = value;
        NotEnough = notEnough;
    }
}

/// <summary>
/// Progress bar that widens Foreground toward Background's width over a set time and then calls its
/// end callback once.
/// </summary>
public class ProduceProgessController : MonoBehaviour {
    public UISprite Background;
    public UISprite Foreground;
    public UILabel Value;

    private float FullTime;
    private float curTime;
    private bool Production = false;

    private System.Action _onEnd;

    public void Show() {
        NGUITools.SetActiveSelf(gameObject, true);
    }

    public void Hide() {
        NGUITools.SetActiveSelf(gameObject, false);
    }

    /// <summary>
    /// Shows value on the label and restarts the timer from zero, with the bar at its minimum width
    /// of 1.
    /// </summary>
    public void StartCount(int value, float timeProduction, System.Action onEnd) {
        Value.text = value.ToString();
        _onEnd = onEnd;

        Production = true;
        curTime = 0f;
        FullTime = timeProduction;

        Foreground.transform.localScale = new Vector3(1f, Background.transform.localScale.y, 1f);
    }

    public void Update() {
        if (Production) {
            curTime += Time.deltaTime;

            // Once elapsed time passes FullTime, the time is clamped and Production is cleared
            // before the callback runs, so the callback fires only once per StartCount.
            if (FullTime < curTime) {
                curTime = FullTime;
                Production = false;
                if (_onEnd != null) {
                    _onEnd();
                }
            }

            // Foreground width is Background width times progress, with a minimum of 1. For
            // example, with a background of 200 at 2.5 of 5 seconds, the width is 200 × 0.5 = 100.
            float progress = curTime / FullTime;
            float scaleX = Background.transform.localScale.x * progress;
            if (scaleX < 1f) {
                scaleX = 1f;
            }
            Foreground.transform.localScale = new Vector3(scaleX, Background.transform.localScale.y, 1f);
        }
    }

    /// <summary>
    /// Dropping _onEnd means a stopped timer can no longer trigger a production request. The bar is
    /// left at full background width.
    /// </summary>
    public void Cancel() {
        Log.Debug("THIS := " + this + " GAMEOBJECT := " + gameObject);
        Production = false;
        FullTime = curTime = 0f;
        _onEnd = null;
        Foreground.transform.localScale = new Vector3(Background.transform.localScale.x, Background.transform.localScale.y, 1f);
    }
}


public class ProductionController : MonoBehaviour {
    /// <summary>
    /// Seconds each unit's timer runs before its request is sent.
    /// </summary>
    private const float TIME_PRODUCTION = 5f;
    ProductionService _production;

    public SchemeSpecsController SchemeSpecsController;
    public SelectedSchemeController SelectedSchemeController;
    public ResourcesPriceController Price;

    public ValuePicker QuantityController;

    public ProduceProgessController ProduceProgessController;

    public GameObject ProduceBtn;

    private WarehouseItem _selectedScheme;
    private ProduceCost _selectedSchemeCost;
    private int _selectedQuantity = 0;
    private bool _enoughResources = false;
    private int _needToProducedQuantity = 0;

    public void OnDeckChange(string ignore) {
    }

    /// <summary>
    /// Set when production starts. The tutorial step PRODUCTE_1_SELECT_WEAPON clears it, and while
    /// it is set the produce button is not made to flash at PRODUCTE_1_SELECT_COMPLETE.
    /// </summary>
    private bool ProducteRun = false;

    public void Start () {
        if (Net.Galreto.Warbots.Context.IsActiveTutorial) {
            // Waiting zero seconds still defers InitTutorialKey to a later frame, after this Start
            // has finished wiring the controls.
            StartCoroutine(Wait(0f));
            Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
        }
        Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        _production = connection.ProductionService;

        SetProduceBtnConf("PRODUCE", Produce);

        SelectedSchemeController.OnSchemeSelected = OnSchemeSelected;
        // Starting a new scheme selection cancels any production in progress and clears the
        // current selection.
        SelectedSchemeController.OnBeginSchemeSelect = CancelProduce;

        QuantityController.ValueChanged = OnQuantityChanged;
        QuantityController.Enable = false;

        // The id is cleared after the request is issued, so later Starts do not select it again.
        // The scheme arrives asynchronously through OnSchemeExternalSelected.
        if (!string.IsNullOrEmpty(Production.SchemeModuleId)) {
            _production.GetResearchedScheme(Production.SchemeModuleId, OnSchemeExternalSelected);
            Production.SchemeModuleId = null;
        }
    }

    public void OnDestroy() {
        Net.Galreto.Warbots.Logger.Log.Debug(" Cancel Production ");
        // Cancelling first clears the timer's callback, so no request is sent after the service is
        // cleared.
        CancelProduce();
        if (_production != null) {
            _production.Clear();
            _production = null;
        }
    }

    private void OnSchemeExternalSelected(WarehouseItem item) {
        SelectedSchemeController.OnSelectScheme(item);

    }

    /// <summary>
    /// Resets all selection state and passes null to SelectedSchemeController, which clears the
    /// chosen scheme there.
    /// </summary>
    private void DeselectScheme() {
        SelectedSchemeController.OnSelectScheme(null);
        _enoughResources = false;
        _selectedQuantity = 0;
        _selectedScheme = null;
        QuantityController.Enable = false;
        QuantityController.Value = 0;
    }

    /// <summary>
    /// Stops the timer without sending a request, swaps the quantity picker back in, rebinds the
    /// button to Produce, and deselects the scheme.
    /// </summary>
    private void CancelProduce() {
        ProduceProgessController.Cancel();
        ProduceProgessController.Hide();
        QuantityController.Show();
        SetProduceBtnConf("PRODUCE", Produce);
        DeselectScheme();
    }

    private void SetProduceBtnConf(string locName, System.Action action) {
        UILocalize loc = ProduceBtn.GetComponentsInChildren<UILocalize>(true)[0];
        loc.key = locName;
        loc.Localize();

        // Assigning onClick replaces the previous handler, so the button runs only the most recent
        // action, Produce or CancelProduce.
        UIEventListener.Get(ProduceBtn).onClick = (GameObject go) => action();
    }

    private void Produce() {
        // A non-zero result names the first missing resource in the order ore, gas, gold (1, 2,
        // 3), and a message is shown for that resource alone. Each UpdatePrice call also refreshes
        // the price panel and _enoughResources.
        if (_selectedScheme != null && UpdatePrice(_selectedSchemeCost, _selectedQuantity) != 0) {
            int resource = UpdatePrice(_selectedSchemeCost, _selectedQuantity);
            
            if (resource == 1)
                GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.ORE);
            else if (resource == 2)
                GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.ENERGY);
            else if (resource == 3)
                GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.CHIP);
        }
    
        // Production starts only with a scheme, a known cost, a positive quantity and enough
        // resources for the whole quantity.
        if (_selectedScheme != null && _selectedSchemeCost != null && _selectedQuantity > 0 && _enoughResources) {
            _needToProducedQuantity = 0;
            QuantityController.Hide();
            ProduceProgessController.Show();
          
            // Starts the timer for the first unit. No request is sent until that timer ends.
            ProduceAction();

            SetProduceBtnConf("CANCEL", CancelProduce);

            ProduceBtn.GetComponent<FlashButtonControll>().DisableTutorialActive();
            ProducteRun = true;
            
            NewSoundManager.SoundsManager.Instance.AddSound(Net.Galreto.Warbots.Context.ServiceGO, "BUTTON_SOUND_ID_11", 0f, 1f);
        }
        else if (SelectedSchemeController._selectedScheme == null) {
            SelectedSchemeController.SchemeSelector.SelectScheme(SelectedSchemeController.OnSelectScheme);

            if (Net.Galreto.Warbots.Context.IsActiveTutorial && Net.Galreto.Warbots.Context.ServiceGO != null &&
                Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>() != null) {
                if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT) {
                    Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PRODUCTE_1_SELECT_WEAPON);
                }
            }
        }
    }

    private void ProduceAction() {
        // The progress label shows the number of units still to produce, and the timer's end calls
        // RealProduceOneModule.
        ProduceProgessController.StartCount(_selectedQuantity, TIME_PRODUCTION, RealProduceOneModule);
    }

    private void RealProduceOneModule() {
        // If the quantity reached zero before the timer ended, for example after a "no_free_space"
        // error, the UI returns to idle instead of sending a request.
        if (_selectedQuantity == 0) {
            ProduceProgessController.Hide();
            QuantityController.Show();
            OnSchemeSelected(_selectedScheme);
            SetProduceBtnConf("PRODUCE", Produce);
        }
        else {
            RealProduce(1);
            
            UnityEngine.Debug.Log("CLICK DEBUG");
            
            if (Net.Galreto.Warbots.Context.IsActiveTutorial && Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT_COMPLETE) {
                Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PRODUCTE_1_GOTO_CONSTRUCTOR);
            }        
        }
    }

    /// <summary>
    /// IsImpact selects the impact endpoint instead of the module endpoint. Both use the same error
    /// handler.
    /// </summary>
    private void RealProduce(int count) {
        if (!_selectedScheme.IsImpact)
            _production.ProduceModules(_selectedScheme.ModuleId, count, OnOneModuleProduced, OnProduceModulesError);
        else {
            _production.ProduceImpacts(_selectedScheme.ModuleId, count, OnImpactsProdeced, OnProduceModulesError);
        }
    }

    private void OnImpactsProdeced() {
        // One unit is confirmed. For example, with 3 selected, the label and price are recomputed
        // for the 2 that remain and the next timer starts. At 0 the UI returns to idle.
        _selectedQuantity--;
        if (_selectedQuantity > 0) {
            ProduceAction();
            UpdatePrice(_selectedSchemeCost, _selectedQuantity);
        }
        else {
            ProduceProgessController.Hide();
            QuantityController.Show();
            OnSchemeSelected(_selectedScheme);
            SetProduceBtnConf("PRODUCE", Produce);
            Net.Galreto.Warbots.Logger.Log.Debug("produced {0} instances", 1);
        }
    }

    /// <summary>
    /// Only "no_free_space" shows a message and zeroes the quantity. Every error returns the UI to
    /// idle and re-selects the scheme, which resets the quantity to 1.
    /// </summary>
    private void OnProduceModulesError(string error) {
        switch (error) {
            case "no_free_space":
                MsgBox.ShowInfo(Localization.Localize("WAREHOUSE_FULL"), MsgBoxButtons.OK, null);
                _selectedQuantity = 0;

                break;
            default:
                break;
        }

        ProduceProgessController.Hide();
        QuantityController.Show();
        OnSchemeSelected(_selectedScheme);
        SetProduceBtnConf("PRODUCE", Produce);
    }

    /// <summary>
    /// Same loop as OnImpactsProdeced, except that the server's produced count is logged.
    /// </summary>
    private void OnOneModuleProduced(int producedCount) {
        _selectedQuantity--;
        if (_selectedQuantity > 0) {
            ProduceAction();
            UpdatePrice(_selectedSchemeCost, _selectedQuantity);
        }
        else {
            ProduceProgessController.Hide();
            QuantityController.Show();
            OnSchemeSelected(_selectedScheme);
            SetProduceBtnConf("PRODUCE", Produce);

            Net.Galreto.Warbots.Logger.Log.Debug("produced {0} instances", producedCount);
        }
    }

    private void OnQuantityChanged(int quantity) {
        // Changes are ignored until a scheme cost exists. The price is refreshed before the
        // quantity is stored.
        if (_selectedSchemeCost != null) {
            UpdatePrice(_selectedSchemeCost, quantity);
            _selectedQuantity = quantity;
        }
    }

    private void OnSchemeSelected(WarehouseItem scheme) {
        UnityEngine.Debug.Log("CLICK");
        if (scheme != null) {
            UnityEngine.Debug.Log("CLICK DEBUG");
            if (Net.Galreto.Warbots.Context.IsActiveTutorial && Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>() != null) {
                if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT_WEAPON) {
                    Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PRODUCTE_1_SELECT_COMPLETE);
                }
            }
            // The picker is enabled and the price is shown for one unit. UpdateAvailableQuantity
            // then zeroes the picker before the quantity is set to 1.
            QuantityController.Enable = true;
            _selectedScheme = scheme;
            _selectedSchemeCost = GetProduceCost(scheme);
            UpdatePrice(_selectedSchemeCost);
            UpdateSpecs(scheme);
            UpdateAvailableQuantity(_selectedSchemeCost);
            OnQuantityChanged(1);
            QuantityController.Value = 1;
        }
        else {
            // With no scheme, the specs and price panels are cleared.
            SchemeSpecsController.Clear();
            Price.Clear();
            UnityEngine.Debug.Log("CLICK TO SELECT DETAIL");
            if (Net.Galreto.Warbots.Context.IsActiveTutorial && Net.Galreto.Warbots.Context.ServiceGO != null &&
                Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>() != null) {
                if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT) {
                    Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PRODUCTE_1_SELECT_WEAPON);
                }
            }
        }
    }

    private void UpdateAvailableQuantity(ProduceCost cost) {
        // The cost is not used. This only resets the picker to 0.
        QuantityController.Value = 0;
    }

    /// <summary>
    /// Multiplies each per-unit cost by count and compares the result with the account balance. For
    /// example, count 3 at 40 ore gives 120; with 100 ore in the account, ore is marked NotEnough
    /// and 1 is returned.
    /// </summary>
    private int UpdatePrice(ProduceCost cost, int count = 1) {
        long ore = Net.Galreto.Warbots.PlayerContext.Account.OreCount;
        long gas = Net.Galreto.Warbots.PlayerContext.Account.GasCount;
        long gold = Net.Galreto.Warbots.PlayerContext.Account.GoldCount;

        ResourcePrice price = new ResourcePrice();

        ResourcePriceUnit oreUnit = new ResourcePriceUnit();
        // If a cost component is null, lifted multiplication makes Value null, and that resource
        // is never reported as missing.
        oreUnit.Value = count * cost.Ore;
        oreUnit.NotEnough = oreUnit.Value != null && ore < oreUnit.Value.Value;
        price.Ore = oreUnit;

        ResourcePriceUnit gasUnit = new ResourcePriceUnit();
        gasUnit.Value = count * cost.Gas;
        gasUnit.NotEnough = gasUnit.Value != null && gas < gasUnit.Value.Value;
        price.Gas = gasUnit;

        ResourcePriceUnit goldUnit = new ResourcePriceUnit();
        goldUnit.Value = count * cost.Gold;
        goldUnit.NotEnough = goldUnit.Value != null && gold < goldUnit.Value.Value;
        price.Gold = goldUnit;

        Price.Init(price);

        _enoughResources = !oreUnit.NotEnough && !gasUnit.NotEnough && !goldUnit.NotEnough;
        // The first shortage found wins, in the order ore, gas, gold. 0 means everything is
        // affordable.
        if (oreUnit.Value != null && ore < oreUnit.Value.Value) {
            return 1;
        }
        if (gasUnit.Value != null && gas < gasUnit.Value.Value) {
            return 2;
        }
        if (goldUnit.Value != null && gold < goldUnit.Value.Value) {
            return 3;
        }

        return 0;
        
    }

    /// <summary>
    /// Reads ProduceCost from the scheme's runtime instance type. Any other instance type throws.
    /// </summary>
    public static ProduceCost GetProduceCost(WarehouseItem scheme) {
        if (scheme.Instance is ChasisModuleDTO)
            return (scheme.Instance as ChasisModuleDTO).ProduceCost;
        else if (scheme.Instance is BodyModuleDTO)
            return (scheme.Instance as BodyModuleDTO).ProduceCost;
        else if (scheme.Instance is HandModuleDTO)
            return (scheme.Instance as HandModuleDTO).ProduceCost;
        else if (scheme.Instance is ScannerModuleDTO)
            return (scheme.Instance as ScannerModuleDTO).ProduceCost;
        else if (scheme.Instance is GunModuleDTO)
            return (scheme.Instance as GunModuleDTO).ProduceCost;
        else if (scheme.Instance is Net.Galreto.Warbots.Model.ImpactDesc)
            return (scheme.Instance as Net.Galreto.Warbots.Model.ImpactDesc).ProduceCost;

        throw new System.SystemException("can't get ProductCost for " + scheme.Instance.GetType());
    }

    private void UpdateSpecs(WarehouseItem scheme) {
        SchemeSpecsController.Init(scheme);
    }

    /// <summary>
    /// The tutorial step decides which control flashes. At SELECT the select image flashes;
    /// SELECT_WEAPON stops it and clears ProducteRun; SELECT_COMPLETE flashes the produce button
    /// unless production has already started.
    /// </summary>
    private void OnActionInitTutorialKey()
    {
        if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT)
        {
            SelectedSchemeController.SelectImage.GetComponent<FlashButtonControll>().SetTutorialActive();
        }
        else if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT_WEAPON)
        {
            SelectedSchemeController.SelectImage.GetComponent<FlashButtonControll>().DisableTutorialActive();
            ProducteRun = false;
        }
        else if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PRODUCTE_1_SELECT_COMPLETE && !ProducteRun) {
            ProduceBtn.GetComponent<FlashButtonControll>().SetTutorialActive();
        }
    }

    public IEnumerator Wait(float time) {
        yield return new WaitForSeconds(time);
        Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
    }
}

/// <summary>
/// Static hand-off of a scheme id from other screens to the production scene.
/// </summary>
public class Production
{
    public static string SchemeModuleId;

	public static void ShowProduction(string schemeModuleId)
    {
        SchemeModuleId = null;

        Net.Galreto.Warbots.Logger.Log.Debug("show scheme production for scheme [schemeModuleId = {0}]", schemeModuleId);

        SchemeModuleId = schemeModuleId;

	    // Loading replaces the current scene. The new ProductionController's Start reads
	    // SchemeModuleId and clears it.
	    Application.LoadLevel("Production");
    }
}
