/*
 * Builds a grid of clickable impact slots from a list of ImpactDTO and keeps at most one of them
 * selected. Init creates one slot per impact, wires each slot's click to OnSelectItem and lays the
 * grid out. SelectFirst, called after Init, selects slot 0. Each selection clears the previous
 * slot's flag and is then forwarded to OnSelectImpactItem.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

using UnityEngine;
using System;

public class AvailableImpactList : MonoBehaviour {
    public GameObject ImpactSlotPrefab;

    public UIGrid Container;
    private List<ImpactItem> _items = new List<ImpactItem>();
    private ImpactItem _selected;

    /// <summary>
    /// Runs only while the list is empty, so later calls are ignored and the slots keep their first
    /// impacts.
    /// </summary>
    public void Init(List<ImpactDTO> impacts) {
        if (_items.Count == 0) {
            for (int i = 0; i < impacts.Count; i++) {
                var impact = impacts[i];

                var gameObject = Instantiate(ImpactSlotPrefab) as GameObject;
                Vector3 scale = gameObject.transform.localScale;
                gameObject.transform.parent = Container.transform;
                gameObject.name = "slot #" + i;
                gameObject.transform.localScale = scale;
                gameObject.transform.localPosition = new Vector3(0, 0, -5);

                var item = gameObject.GetComponent<ImpactItem>();
                
                _items.Add(item);

                item.Init(impact);
                item.OnSelectHandler = OnSelectItem;
            }
            Container.Reposition();
        }
    }

    public void SelectFirst() {
        if (_items.Count > 0) {
            OnSelectItem(_items[0]);
        }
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
}
