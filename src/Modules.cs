/*
 * Fills a scrolling NGUI table with one ModuleInfo slot per warehouse item and tracks a single
 * selection. Init copies the list, clears old slots and arms Update. Update then creates one slot
 * per frame through CreateNewModule until the list runs out, repositioning the table after each
 * one. Clicks go to OnSelect, which moves the selected frame and raises OnModuleSelect. Init
 * resets IsConstructor to false, so double clicks are wired only if it is set again before slots
 * are created.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.GameObjectFactory;

public class Modules : MonoBehaviour
{
    public UIDraggableCamera DCam;
    public UITable Container;
    public GameObject ModuleInfoPrefab;

    public Action<WarehouseItem> OnModuleSelect;
    public Action<WarehouseItem> OnModuleDoubleClick;
    public bool IsConstructor = false;
    public UIDraggableCameraReposition reposition;

    private ModuleInfo _prevSelected = null;
    private bool IsNeedCreateNewModule;
    private int IndexModule;
    private List<WarehouseItem> NewModules;
    private bool _first = false;

    public WarehouseItem GetSelectedModule()
    {
        if (_prevSelected != null)
        {
            return _prevSelected._module;
        }
        return null;
    }

    public void Init(List<WarehouseItem> modules)
    {
        NGUITools.SetActiveSelf(base.gameObject, true);
        if (NewModules == null)
        {
            NewModules = new List<WarehouseItem>();
        }
        NewModules.Clear();
        NewModules.AddRange(modules);
        Clear();
        Container.Reposition();
        IsNeedCreateNewModule = true;
        IsConstructor = false;
        IndexModule = 0;
        Reposition();
        _first = true;
    }
    
    public void Update()
    {

        if (IsNeedCreateNewModule)
        {
            // One slot is created per frame; three items take three frames. On the fourth frame
            // index 3 is out of range, so creation stops and the index resets.
            CreateNewModule(IndexModule++);
        }
    }

    private void CreateNewModule(int index)
    {
        if (index >= NewModules.Count)
        {
            IsNeedCreateNewModule = false;
            IndexModule = 0;
            return;
        }
        GameObject go = NGUITools.AddChild(Container.gameObject, ModuleInfoPrefab);
        UIEventListener.Get(go).onClick = OnSelect; 
        if (IsConstructor)
        {
            UIEventListener.Get(go).onDoubleClick = OnDoubleClick;
        }
        go.GetComponent<UIDragCamera>().draggableCamera = DCam;
        ModuleInfo mkpModule = go.GetComponent<ModuleInfo>();
        try
        {
            mkpModule.Init(NewModules[index], true);
        }
        catch (Exception)
        {
            // A failing Init is logged, and the partly set up slot stays in the table.
            Debug.LogError("Don't create module Info 'index' := " + index);   
        }
        
        Container.Reposition();
        Reposition();
    }

    private void Reposition()
    {
        if (reposition != null)
        {
            reposition.Reposition();
        }
    }

    public void Clear()
    {
        for (int i = 0; i < Container.transform.childCount; i++)
        {
            GameObject childObject = Container.transform.GetChild(i).gameObject;

            
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // the loop and every child is visited.
            Destroy(childObject);
        }
    }

    private void OnDoubleClick(GameObject go)
    {
        Debug.Log("DoubleClick");
        if (OnModuleDoubleClick != null)
        {
            OnModuleDoubleClick(go.GetComponent<ModuleInfo>()._module);
        }
    }

    private void OnSelect(GameObject go)
    {
        if (go == _prevSelected)
        {
            return;
        }
        if (_prevSelected != null)
        {
            // Only one slot stays selected: the previous slot is cleared before the new one is
            // marked.
            _prevSelected.Selected = false;
        }
        _prevSelected = go.GetComponent<ModuleInfo>();
        _prevSelected.Selected = true;

        if (OnModuleSelect != null)
        {
            OnModuleSelect(_prevSelected._module);
        }
    }

    public void Hide()
    {
        NGUITools.SetActiveSelf(base.gameObject, false);
    }
    

}
