/*
 * At start, initializes a WBPanel and adds six ModuleInfo objects to it, all built from one shared
 * WarehouseItem whose ModuleId is null. Each one is created from the ModuleInfo prefab as a child
 * of the panel's object, initialized with the item and true, and then registered with the panel.
 */
using UnityEngine;

public class Test : MonoBehaviour {

    public WBPanel
        panel
        ;
    public GameObject ModuleInfo;

    private void Start()
    {
        // The panel is initialized before any children are registered with it.
        panel.Init();

        WarehouseItem scheme = new WarehouseItem();

        // All six children get this same item instance, so each of them is initialized with a null
        // ModuleId.
        scheme.ModuleId = null;

        GameObject module;
        // Each object is first parented under the panel's game object, then handed to the panel's
        // own AddChild.
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme,true);
        panel.AddChild(module);
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme, true);
        panel.AddChild(module);
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme, true);
        panel.AddChild(module);
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme, true);
        panel.AddChild(module);
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme, true);
        panel.AddChild(module);
        module = NGUITools.AddChild(panel.gameObject, this.ModuleInfo);
        module.GetComponent<ModuleInfo>().Init(scheme, true);
        panel.AddChild(module);
    }

    private void Update()
    {
        
    }
}
