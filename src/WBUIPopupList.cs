/*
 * Drop-down list for NGUI. Items holds keys, which are localized into _localized, and the button
 * label shows the localized text of the current Selection. A click toggles the list: opening
 * rebuilds one row for each item except the selected one, then Update repositions the table over a
 * few frames and resizes the background to the rows' total height. Picking a row maps its text
 * back to a key, sets Selection and closes the list. Selection is read back from the label text,
 * so it relies on the map being current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class WBUIPopupList : MonoBehaviour
{
    public UISprite Arrow;
    public UISprite ButtonBackground;
    public UISprite ListBackground;
    public GameObject ItemPrefab;

    public UILabel Label;
    public UITable ItemsList;
    public GameObject List;

    /// <summary>
    /// Number of frames on which Update repositions the table after opening before it measures
    /// heights; v counts down from this value and is reset to it.
    /// </summary>
    private const int rc = 3;
    private int v = rc;

    public Action<string> OnSelectionChanged;

    public string Selection
    {
        // Reverse lookup: returns the key whose localized text equals the label text, or the label
        // text itself if no key matches.
        get { return GetLocKeyByValue(Label.text); }
        set
        {
            // The map is rebuilt first so the lookup uses the current items; a key that is not in
            // Items is shown unchanged.
            UpdateLocalized();
            Label.text = GetLocValueByKey(value);
            if (OnSelectionChanged != null)
                OnSelectionChanged(value);
        }
    }

    private bool _opened;

    private List<string> _items = new List<string>();

    public List<string> Items
    {
        get
        {
            return _items;
        }
        set
        {
            // Null is replaced with an empty list, so the loops over _items don't meet null.
            _items = value ?? new List<string>();
            UpdateLocalized();
        }
    }

    public void Start()
    {
        // The list starts hidden, which matches _opened starting false.
        NGUITools.SetActiveSelf(List, false);
    }

    public void OnClick()
    {
        Toggle();
    }

    /// <summary>
    /// Maps each item key to its localized text; it is rebuilt from _items when items are assigned,
    /// when Selection is set and when the list opens.
    /// </summary>
    public Dictionary<string, string> _localized = new Dictionary<string, string>();
    
    private void UpdateLocalized()
    {
        _localized.Clear();

        foreach (var item in _items)
        {
            string locItem = Localization.Localize(item);
            _localized[item] = locItem;
        }
    }

    /// <summary>
    /// Linear scan; if two keys localize to the same text, the first one in enumeration order is
    /// returned.
    /// </summary>
    private string GetLocKeyByValue(string val)
    {
        foreach (var pair in _localized)
        {
            if (pair.Value.Equals(val))
                return pair.Key;
        }
        return val;
    }

    /// <summary>
    /// Falls back to the key itself when no localized text is stored for it.
    /// </summary>
    private string GetLocValueByKey(string key)
    {
        string res = null;
        _localized.TryGetValue(key, out res);
        return res ?? key;
    }

    private bool _needReposition;
    public void Toggle()
    {
        // Each toggle turns the arrow by 180 degrees, so it alternates between its open and closed
        // orientation.
        Arrow.cachedTransform.localEulerAngles += new Vector3(0f, 0f, 180f);
        if (!_opened)
        {
            UpdateLocalized();

            // Rows are detached before being destroyed because Unity destroys objects only at the
            // end of the frame, so without detaching, the Reposition call below would still count
            // the old rows.
            foreach (Transform child in ItemsList.children)
            {
                child.transform.parent = null;
                UnityEngine.Object.DestroyObject(child.gameObject);
            }
            ItemsList.Reposition();
            NGUITools.SetActiveSelf(List, true);

            var forRemove = new List<string>();
            // Collects the localized text of every item that differs from the current selection
            // key, so the open list doesn't repeat the choice already shown on the button.
            foreach (var item in _items)
            {
                if (!item.Equals(GetLocKeyByValue(Selection)))
                    forRemove.Add(GetLocValueByKey(item));
            }

            foreach (var item in forRemove)
            {
                var t = Instantiate(ItemPrefab) as GameObject;

                // Uses the first sprite and first label found in the prefab, so the prefab must
                // contain at least one of each.
                var sp = t.GetComponentsInChildren<UISprite>(true)[0];
                var scale = sp.transform.localScale;
                var stretches = sp.GetComponentsInChildren<UIStretch>(true);
                foreach (var stretch in stretches)
                {
                    // Horizontal stretches are bound to the list background so that row width
                    // follows it.
                    if (stretch.style == UIStretch.Style.Horizontal)
                        stretch.widgetContainer = ListBackground;
                }

                var lab = t.GetComponentsInChildren<UILabel>(true)[0];
                lab.text = item;
                lab.pivot = UIWidget.Pivot.Left;
                lab.transform.position = new Vector3(0f, 0f, -10f);
                lab.transform.localPosition = new Vector3(0f, 0f, -10f);
                t.transform.parent = ItemsList.transform;
                t.transform.position = new Vector3(0f, 0f, -10f);
                t.transform.localPosition = new Vector3(0f, 0f, -10f);
                // Setting the parent keeps the world transform, which can change the local scale,
                // so the row scale is reset and the label and sprite scales are restored
                // afterwards.
                t.transform.localScale = Vector3.one;
                lab.transform.localScale = Label.transform.localScale;
                sp.transform.localScale = scale;

                var labelStretch = lab.gameObject.AddComponent<UILabelStretch>();
                // The label's width is 95% of the list background; its height factor stays 1.
                labelStretch.relativeSize = new Vector2(0.95f, 1f);
                labelStretch.widgetContainer = ListBackground;

                // Only the label gets the click handler, so OnItemSelect receives the label's
                // object and reads its text.
                UIEventListener.Get(lab.gameObject).onClick = OnItemSelect;
            }
            ItemsList.Reposition();
            NGUITools.SetActiveSelf(List, true);
            _opened = true;
            // Row sizes may not be final in this frame, so Update keeps repositioning for a few
            // frames and then resizes the background.
            _needReposition = true;
        }
        else
        {
            NGUITools.SetActiveSelf(List, false);
            _opened = false;
        }
    }

    public void Update()
    {
        // Runs only after the list opens: with rc = 3 it repositions on three consecutive frames,
        // measures on the third, then resets v and clears the flag.
        if (_needReposition && v > 0)
        {
            ItemsList.Reposition();
            v--;
            if (v == 0)
            {
                v = rc;
                _needReposition = false;
                float sy = 0;
                var labels = ItemsList.GetComponentsInChildren<UILabel>();
                foreach (var label in labels)
                {
                    // Bounds are relative to the label itself, so they are multiplied by its local
                    // scale to get its height in the table's units.
                    var labelBounds = NGUIMath.CalculateRelativeWidgetBounds(label.transform);
                    var labelScale = label.transform.localScale;
                    labelBounds.min = Vector3.Scale(labelBounds.min, labelScale);
                    labelBounds.max = Vector3.Scale(labelBounds.max, labelScale);
                    Log.Debug("height = {0}", labelBounds.size.y);
                    sy += labelBounds.size.y;
                }
                Log.Debug(sy);
                Log.Debug("{0}, {1}", ItemsList.children.Count, ItemsList.padding.y);
                // Adds twice the padding per row plus half a row: 4 rows with padding.y 2 add (4 +
                // 0.5) × 2 × 2 = 18 to the summed label heights.
                sy += ((ItemsList.children.Count + .5f) * ItemsList.padding.y * 2.0f);
                Log.Debug(sy);
                // Width is kept; only the vertical scale of the background changes, and z is set
                // to −5.
                var s = ListBackground.transform.localScale.x;
                var newScale = new Vector3(s, sy, -5f);
                ListBackground.transform.localScale = newScale;
            }
        }
    }

    public void OnItemPress(GameObject go, bool state)
    {
    }

    public void OnItemSelect(GameObject go)
    {
        // The row shows localized text, so it is mapped back to a key before any comparison.
        var value = go.GetComponent<UILabel>().text;
        var key = GetLocKeyByValue(value);
        Log.Debug("selection = '{0}'", key);

        // Fires only when the key differs from the current selection; the Selection setter below
        // also invokes the callback, so a change reaches listeners twice and reselecting the same
        // item reaches them once.
        if (OnSelectionChanged != null && !key.Equals(Selection))
            OnSelectionChanged(key);

        Selection = key;

        // A row can only be clicked while the list is open, so this Toggle closes it.
        Toggle();
    }
}
