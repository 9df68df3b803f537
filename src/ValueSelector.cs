/*
 * Implements a drop-down picker. A button shows the current value and opens a draggable panel with
 * one prefab row per string in Items. Start hooks up the button, hides the panel, caches the label
 * and panel, builds the rows, and shows SelectedValue if it is set. Assigning Items after Start
 * rebuilds the rows; assigning before Start only stores the array. Clicking a row sets the label
 * and SelectedValue, raises OnSelection, and hides the panel after a short delay.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots.Logger;

public class ValueSelector : MonoBehaviour
{
    public GameObject Button;
    public GameObject Selector;
    public UIDragPanelContents Prefab;

    private UILabel _label;
    private UIDraggablePanel _panel;

    /// <summary>
    /// Starts as an empty array, so InitItems builds nothing if Items is never assigned; a null
    /// assignment is also skipped there.
    /// </summary>
    private string[] _items = new string[] { };

    public string SelectedValue { get; set; }

    public string[] Items
    {
        get { return _items; }
        set
        {
            _items = value;
            if (_started)
                InitItems();
        }
    }

    private bool _started = false;

    private void Start()
    {
        UIEventListener.Get(Button).onClick = gameObject => ShowSelector();
        HideSelector();
        InitContent();
        InitItems();
        if (!string.IsNullOrEmpty(SelectedValue))
        {
            _label.text = SelectedValue;
        }
        _started = true;
        Log.Debug("START SELECTOR selectedValue = '{0}'", SelectedValue);
    }

    private void InitContent()
    {
        // Index 0 takes the first label or panel found, including inactive ones; if none exists,
        // the indexing throws.
        _label = Button.gameObject.GetComponentsInChildren<UILabel>(true)[0];
        _panel = Selector.GetComponentsInChildren<UIDraggablePanel>(true)[0];
    }

    private void InitItems()
    {
        // смотрим есть ли гриды со старыми элеменетами.
        UIGrid contentGrid = _panel.transform.GetComponentsInChildren<UIGrid>(true)[0];
        UIDragPanelContents[] contents = contentGrid.GetComponentsInChildren<UIDragPanelContents>(true);
        // если есть элемены - удаляем
        foreach (UIDragPanelContents item in contents)
        {
            // Destroy only removes objects at the end of the frame. Detaching the old rows first
            // takes them out of the grid at once, so the Reposition below lays out only the new
            // rows.
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }

        if (_items != null && _items.Length > 0)
        {
            foreach (string value in _items)
            {
                UIDragPanelContents newItem = GameObject.Instantiate(Prefab) as UIDragPanelContents;
                if (newItem == null)
                {
                    Log.Error("item is null");
                    return;
                }
                UILabel label = newItem.transform.GetComponentsInChildren<UILabel>(true)[0];
                // для нового элемента задаем позицию
                newItem.transform.parent = contentGrid.transform;
                newItem.transform.localScale = Vector3.one;
                newItem.transform.localPosition = Vector3.zero;
                label.text = value;
                UIEventListener item_listener = UIEventListener.Get(newItem.gameObject);
                item_listener.onClick = OnItemClick;
            }
            contentGrid.Reposition();
        }
    }

    private void OnItemClick(GameObject go)
    {
        // Invoke looks up HideSelector by name and calls it 0.4 seconds later, so renaming that
        // method stops the panel from hiding.
        Invoke("HideSelector", 0.4f);
        string currentValue = go.GetComponentsInChildren<UILabel>(true)[0].text;
        _label.text = currentValue;
        SelectedValue = currentValue;
        if (OnSelection != null)
            OnSelection(currentValue);
    }

    private void HideSelector()
    {
        NGUITools.SetActiveSelf(Selector, false);
    }

    private void ShowSelector()
    {
        NGUITools.SetActiveSelf(Selector, true);
        _panel.RestrictWithinBounds(true);
    }

    public Action<string> OnSelection;
}
