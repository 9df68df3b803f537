/*
 * Builds a two-level list inside a UITable: for each dictionary key it adds a header row, followed
 * by one clickable row per child string, all from one prefab and told apart only by labels and
 * sprite names. Child rows are kept in mvButtons so FindAndSelect can pick one by its key pair.
 * Both clicks and lookups go through ItemSelected, which tracks one selected row and reports its
 * two keys through OnItemSelect. Init must run before FindAndSelect, otherwise the list is null
 * and the lookup does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstructorContentItems : MonoBehaviour {

    public GameObject ContentItemPrefab;
    public UIDraggablePanel Panel;

    public UITable Container;

    private List<GameObject> mvButtons;

    public Action<string, string> OnItemSelect;

    private ContentItem _prevSelected;

    private string BaseTop = "list_active_00";
    private string SelectedTop = "list_select_00";

    private string BaseBottom = "list_main_01";
    private string SelectedBottom = "list_select_01";


    public void Clear()
    {
        // The child-row list is reset before the old rows are destroyed, so FindAndSelect cannot
        // match rows from a previous Init.
        this.mvButtons = new List<GameObject>();
        for (int i = 0; i < Container.transform.childCount; i++)
        {
            var child = Container.transform.GetChild(i).gameObject;
            Destroy(child);
        }
    }

    public void Init(Dictionary<string, List<string>> items)
    {
        this.Clear();
        foreach (var item in items.Keys)
        {
            var go =  NGUITools.AddChild(Container.gameObject, this.ContentItemPrefab);
            go.name = item;
            var comp = go.GetComponent<ContentItem>();
            comp.Label.text = Localization.Localize(item);
            // Header rows get no click listener, so only child rows can become selected.
            comp.Base.spriteName = this.BaseTop;
            this.ExpandItems(item, items[item]);
        }
        Container.repositionNow = true;
    }

    private void ExpandItems(string parentKey, List<string> childItems)
    {
        string key = parentKey;
        foreach (var childItem in childItems)
        {
            GameObject go = NGUITools.AddChild(Container.gameObject, this.ContentItemPrefab);
            // Child names join both keys, e.g. parent "ARMS" and child "GUN" give "ARMS_GUN".
            go.name = key + "_" + childItem;
            UIEventListener.Get(go).onClick = this.ItemSelected;

            var ci = go.GetComponent<ContentItem>();
            ci.Label.text = Localization.Localize(childItem);
            ci.Base.spriteName = this.BaseBottom;
            ci.Key = parentKey;
            ci.Key2 = childItem;

            mvButtons.Add(go);
        }
    }

    public void FindAndSelect(string topKey, string botomKey)
    {
        if (mvButtons != null)
        {
            foreach (var go in mvButtons)
            {
                var contentItem = go.GetComponent<ContentItem>();
                if (contentItem.Key == topKey && contentItem.Key2 == botomKey)
                {
                    Debug.Log("ITEM FINDS");
                    this.ItemSelected(go);
                    return;
                }
            }
        }
    }

    private void ItemSelected(GameObject go)
    {
        var comp = go.GetComponent<ContentItem>();
        // A click on the row that is already selected returns early, so OnItemSelect is not raised
        // again for it.
        if (_prevSelected == comp)
        {
            return;
        }
        if (_prevSelected != null)
        {
            _prevSelected.Base.spriteName = this.BaseBottom;
        }
        _prevSelected = comp;
        _prevSelected.Base.spriteName = this.SelectedBottom;
        if (OnItemSelect!=null)
        {
            OnItemSelect(comp.Key, comp.Key2);
        }
    }

}
