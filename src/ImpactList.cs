/*
 * Shows a fixed row of five impact slots, fills the first ones from the given list and keeps at
 * most one slot selected. Selection works as in the available-impacts list. UpdateSelectedSlot
 * copies another item's impact into the selected slot.
 */
using System;
using System.Collections.Generic;

using Net.Galreto.Warbots.Model;

using UnityEngine;

public class ImpactList : MonoBehaviour {
    public GameObject ImpactSlotPrefab;

    public UITable Container;
    private List<ImpactItem> _items = new List<ImpactItem>();
    private ImpactItem _selected;

    public void Init(List<ImpactDTO> impacts) {
        // Each call adds five slots. More impacts than slots would index past _items and throw,
        // and slots without an impact are never initialised.
        for (int i = 0; i < 5; i++) {
            var gameObject = Instantiate(ImpactSlotPrefab) as GameObject;
            Vector3 scale = gameObject.transform.localScale;
            gameObject.transform.parent = Container.transform;
            gameObject.name = "slot #" + i;
            gameObject.transform.localScale = scale;
            gameObject.transform.localPosition = new Vector3(0, 0, -5);

            var item = gameObject.GetComponent<ImpactItem>();
            _items.Add(item);
            item.OnSelectHandler = OnSelectItem;
        }
        Container.Reposition();

        for (int i = 0; i < impacts.Count; i++) {
            var impact = impacts[i];
            var item = _items[i];

            item.Init(impact);
        }
    }

    /// <summary>
    /// Returns the impact of every filled slot in slot order, whether or not that slot is selected;
    /// empty slots are skipped.
    /// </summary>
    public List<ImpactDTO> GetSelectedItems() {
        List<ImpactDTO> selectedItems = new List<ImpactDTO>();

        foreach(var item in _items) {
            if (item.Impact != null) {
                selectedItems.Add(item.Impact);
            }
        }

        return selectedItems;
    }

    public Action<ImpactItem> OnSelectImpactItem;

    private void OnSelectItem(ImpactItem item) {
        if (_selected != null) {
            _selected.Selected = false;
        }

        item.Selected = true;
        _selected = item;

        if (OnSelectImpactItem != null) {
            OnSelectImpactItem(_selected);
        }
    }

    public void DeselectItem() {
        if (_selected != null) {
            _selected.Selected = false;
            _selected = null;
        }
    }

    /// <summary>
    /// Needs a current selection: after DeselectItem or before any click, _selected is null and
    /// this throws.
    /// </summary>
    public void UpdateSelectedSlot(ImpactItem selectedForUpdate)
    {
        _selected.Init(selectedForUpdate.Impact);
    }
}
