/*
 * Switches the warehouse window between two tabs, Warehouse and TransitStorage, each with its own
 * panel. Current holds the active panel. A tab click restyles both tab buttons and, if the panel
 * changes, hides the old one, calls Init on the new one's controller and activates it. Start
 * registers both tabs and opens the warehouse tab. When leaving the warehouse, its Modules are
 * hidden before the panel is deactivated, and they are shown again after it is reactivated.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class MainWindowWarehouseController : MonoBehaviour
{
    public GameObject WarehouseTab;
    public GameObject TransitStorageTab;
    public GameObject Warehouse;
    public GameObject TransitStorage;

    /// <summary>
    /// Null until the first tab is opened in Start.
    /// </summary>
    private GameObject Current;

    List<GameObject> mvButton;

    public UILabel CapacityLabel;

    #region MonoBehaviour callbacks
    void Start()
    {
        mvButton = new List<GameObject>();
        mvButton.Add(WarehouseTab);
        mvButton.Add(TransitStorageTab);

        foreach (GameObject obj in mvButton)
        {
            UIEventListener.Get(obj).onClick = OnClickTab;
        }

        // Start calls this directly, so the warehouse panel is initialised without a click.
        OnClickTab(WarehouseTab);
    }

    void Update()
    {
    }
    #endregion

    #region private methods

    private void OnClickTab(GameObject go)
    {
        foreach (GameObject obj in mvButton)
        {
            // The clicked tab gets body_name2_01 and the other gets body_name2_00. This runs even
            // when the tab is already active.
            obj.GetComponent<WBUIImageButton>().normalSprite= obj == go ? "body_name2_01" : "body_name2_00";
            obj.GetComponent<WBUIImageButton>().target.spriteName = obj.GetComponent<WBUIImageButton>().normalSprite;
        }
        if (go == WarehouseTab)
        {
            // Clicking the already active tab returns here, so Init is not run again.
            if (Current == Warehouse) return;
            if (Current != null)
                NGUITools.SetActive(Current, false);

            Current = Warehouse;
            Warehouse.GetComponent<WarehouseController>().Init();
            NGUITools.SetActive(Current, true);
            // Modules are shown again only after the panel is active.
            if (Current != null && Current.GetComponent<WarehouseController>() != null)
                Current.GetComponent<WarehouseController>().Modules.Hide(false);
        }
        else if (go == TransitStorageTab)
        {
            if (Current == TransitStorage) return;

            // Warehouse modules are hidden before the warehouse panel is deactivated.
            if (Current != null && Current.GetComponent<WarehouseController>() != null)
                Current.GetComponent<WarehouseController>().Modules.Hide(true);
            if (Current != null)
                NGUITools.SetActive(Current, false);
            
            Current = TransitStorage;
            TransitStorage.GetComponent<TransitStorageController>().Init();
            NGUITools.SetActive(Current, true);
        }
    }

    private void OnResetAccount(bool accept)
    {
        
    }

    private void OnWarehouseInfoReceived(WarehouseInfoDTO info)
    {
        // The localized format takes the free cells as {0} and the total capacity as {1}.
        string cap = string.Format(Localization.Localize("EMPTY_SPACE"), info.CellsFree, info.CellsCapacity);
        CapacityLabel.text = cap;
    }
    #endregion
}
