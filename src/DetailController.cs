/*
 * Shows the details of one warehouse item in a panel and runs the recycle and sell flows for it
 * through the warehouse service held by WarehouseHangarNewController. Show stores the item in
 * _selected, then fills ModuleInfo, the title and description, and Specs, and activates the panel
 * and Mask. Recycle and sell each take three asynchronous steps: ask the service for a quote, show
 * a confirm box with that quote, and on accept call the service again. When that call completes,
 * the module list is refreshed, _selected is cleared and the panel hides. Hide hands control to
 * OnActionExit when one is set, and otherwise deactivates the mask itself.
 */
using System;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class DetailController : MonoBehaviour
{
    public ModuleInfo ModuleInfo;

    public GameObject ModifyBtn;
    public GameObject RecycleBtn;
    public GameObject SellBtn;

    public GameObject Close;
    public GameObject Mask;

    public SpecsController Specs;
    public UILabel Description;
    public UILabel Title;

    /// <summary>
    /// Item currently shown. Show sets it, and it is cleared only after a finished recycle or sale.
    /// The confirm callbacks read its Id without a null check, so it must still be set when the
    /// user accepts.
    /// </summary>
    private WarehouseItem _selected;

    public WarehouseController WarehouseHangarNewController;

    /// <summary>
    /// When set, Hide calls this instead of deactivating Mask, so the caller then owns the mask.
    /// The one-argument Show never resets it, so a callback stored earlier stays in effect.
    /// </summary>
    public Action OnActionExit;

    #region MonoBehaviour callbacks
    public void Start()
    {
        UIEventListener.Get(RecycleBtn).onClick = go => RecycleSelected();
        UIEventListener.Get(SellBtn).onClick = go => SellSelected();
        UIEventListener.Get(Close).onClick = go => Hide();

        // In tutorial mode the recycle button gets the button_main_02 sprites and loses the click
        // handler assigned just above.
        if (Net.Galreto.Warbots.Context.IsActiveTutorial)
        {
            RecycleBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            RecycleBtn.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
            RecycleBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
            UIEventListener.Get(RecycleBtn).onClick = null;
        }
        SellBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
        SellBtn.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
        SellBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
        // Replaces the handler assigned on the sell button above, so after Start clicks on that
        // button call nothing.
        UIEventListener.Get(SellBtn).onClick = null;
    }

    #endregion

    #region public methods
    public void Show(WarehouseItem item)
    {
        // A null item returns early and leaves the previous selection and the panel untouched.
        if (item == null) return;

        _selected = item;

        this.ModuleInfo.Init(item, true);

        string title = string.Empty;
        string description = string.Empty;

        // Impacts are looked up by item.Id, while internal and standard modules are looked up by
        // item.ModuleId. A missing description gives empty title and text, and standard modules
        // take their text from Descr.
        if (item.IsImpact)
        {
            var desc = Impacts.GetImpactDescriptionById(item.Id);
            title = desc != null ? desc.Name : string.Empty;
            description = desc != null ? desc.Description : string.Empty;
        }
        else if (item.IsInternalModule)
        {
            var desc = InternalModules.GetInternalModuleDescriptionById(item.ModuleId);
            title = desc != null ? desc.Name : string.Empty;
            description = desc != null ? desc.Description : string.Empty;
        }
        else
        {
            var desc = ModuleDescriptions.GetModuleDescriptionById(item.ModuleId);
            title = desc != null ? desc.Name : string.Empty;
            description = desc != null ? desc.Descr : string.Empty;
        }

        Title.text = title;
        Description.text = description;

        Specs.Init(item);

        NGUITools.SetActiveSelf(gameObject, true);
        NGUITools.SetActive(Mask, true);
    }

    public void Show(WarehouseItem item, Action onActionExit)
    {
        // Stored before Show so that the panel shown by Show already closes through this callback.
        OnActionExit = onActionExit;
        Show(item);

        // Runs after Show and clears the recycle click handler whatever Start set, so dialogs
        // opened this way cannot recycle.
        RecycleBtn.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
        RecycleBtn.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
        RecycleBtn.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
        UIEventListener.Get(RecycleBtn).onClick = null;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Runs from the Close button and after a finished recycle or sale.
    /// </summary>
    private void Hide()
    {
        Log.Debug("Hide");
        NGUITools.SetActiveSelf(gameObject, false);

        if (OnActionExit != null)
        {
            OnActionExit();
        }
        else
        {
            NGUITools.SetActive(Mask, false);
        }
    }
    #endregion

    public void OnModifyClick()
    {
        MsgBox.ShowInfo("ОКНО МОДИФИКАЦИИ МОДУЛЕЙ В РАЗРАБОТКЕ.", MsgBoxButtons.OK, null);
    }

    private void RecycleSelected()
    {
        if (_selected == null) return;

        // The service answers through OnRecycleResources, which ignores the returned module id and
        // uses only the ore and gas amounts.
        WarehouseHangarNewController._warehouseSvc.GetResourcesAfterRecycle(_selected.Id, OnRecycleResources);
    }

    private void OnRecycleResources(string moduleId, RecycleResources res)
    {
        // The localized format takes ore as {0} and gas as {1}. ConfirmRecycle receives the user's
        // choice.
        MsgBox.ShowInfo(
           string.Format(Localization.Localize("CONFIRM_MODULE_RECYCLE_FORMAT"), res.Ore, res.Gas), MsgBoxButtons.ACCEPT_CANCEL,
           ConfirmRecycle);
    }

    private void ConfirmRecycle(bool confirm)
    {
        if (confirm)
        {
            WarehouseHangarNewController._warehouseSvc.RecycleModule(_selected.Id, ModuleRecycled, null);
        }
    }

    private void ModuleRecycled(string moduleId, RecycleResources res)
    {
        // The list is refreshed before the selection is cleared and the panel is hidden.
        WarehouseHangarNewController.UpdateModules();
        _selected = null;
        Hide();
    }

    private void SellSelected()
    {
        if (_selected == null) return;

        // OnModulePrice receives the credits quote and passes it into the confirm text.
        WarehouseHangarNewController._warehouseSvc.GetModulePrice(_selected.Id, OnModulePrice);
    }

    private void OnModulePrice(string moduleId, long credits)
    {
        MsgBox.ShowInfo(
            string.Format(Localization.Localize("CONFIRM_MODULE_SELL_FORMAT"), credits), MsgBoxButtons.ACCEPT_CANCEL,
            ConfirmSell);
    }

    private void ConfirmSell(bool confirm)
    {
        if (confirm)
        {
            WarehouseHangarNewController._warehouseSvc.SellModule(_selected.Id, ModuleSold, null);
        }
    }

    private void ModuleSold(string moduleId, long credits)
    {
        WarehouseHangarNewController.UpdateModules();
        _selected = null;
        Hide();
    }
}
