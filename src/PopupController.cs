/*
 * Drives a dropdown built from plain strings. A click on the control toggles Panel. Opening the
 * panel rebuilds one PopupItem per entry in Items, skipping the current selection, and wires each
 * item to OnItemSelect. OnItemSelect sets Selected, closes the panel and raises OnItemSelected.
 * Each open or close caused by a click or a selection flips _isClicked and reports it through
 * onClickPopupController. Start must run before the first Toggle, because Toggle uses the UITable
 * it fetches.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupController : MonoBehaviour
{
	/// <summary>
	/// Receives the flipped _isClicked value. It starts false, so the first click reports true and
	/// a selection or second click reports false.
	/// </summary>
	public System.Action<bool> onClickPopupController;
	
    public GameObject Arrow;
    public GameObject Panel;
	public UIWidget RectWidget;

    public UILabel Label;

    public GameObject ItemPrefab;
    private string _selected;
	
    /// <summary>
    /// Once Deactivate clears this, OnClick does nothing. No shown code sets it back to true.
    /// </summary>
    private bool _isActiveted = true;
    private bool _isClicked;

    private UITable _itemsContainer;
    private bool _opened;
    public string Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            Debug.Log("_selected := " + value);
            _selected = value;
            // The label always shows the current selection, so setting this also updates the
            // closed dropdown's text.
            Label.text = _selected;
        }
    }

    public System.Action<string> OnItemSelected;

    private List<string> _items = new List<string>();

    public List<string> Items
    {
        get
        {
            return _items;
        }
        set
        {
            _items = value;
        }
    }

    // Use this for initialization
    void Start ()
    {
        _itemsContainer = Panel.GetComponent<UITable>();
    }

    public void Deactivate(){
        _isActiveted = false;
        Label.color = new Color(.5f,.5f,.5f);
        NGUITools.SetActive(Arrow, false);
    }

    public void OnClick(){
		if(!_isActiveted){return;}
        Toggle();

        _isClicked = !_isClicked;
        if (onClickPopupController != null) {
            onClickPopupController(_isClicked);
        }
    }
	
	public void Toggle()
    {
        // The arrow flips 180 degrees on every toggle, so it points the other way when the panel
        // is open.
        Arrow.transform.eulerAngles += new Vector3(0, 0, 180);

        if (!_opened)
        {
            // Destroy is deferred until the end of the frame, so childCount does not shrink during
            // this loop and every old item is removed.
            for (int i = 0; i < Panel.transform.childCount; i++)
            {
                Transform child = Panel.transform.GetChild(i);
                UnityEngine.Object.Destroy(child.gameObject);
            }

            // The copy keeps _items unchanged. Remove drops only the first match: with items A, B,
            // C and B selected, the panel shows A as "Item #0" and C as "Item #1".
            List<string> items = new List<string>(_items);
            items.Remove(_selected);
            int j = 0;
            foreach (string item in items)
            {
                GameObject gm = NGUITools.AddChild(Panel, ItemPrefab);
                gm.name = "Item #" + j;

                // Each item's UIStretch is sized against RectWidget. This throws if the prefab has
                // no UIStretch.
                gm.GetComponentsInChildren<UIStretch>(true)[0].widgetContainer = RectWidget;

                PopupItem popupItem = gm.GetComponent<PopupItem>();
                popupItem.Init(j, item, OnItemSelect);
                j++;
            }

            // Asks the UITable to lay out the newly added items.
            _itemsContainer.repositionNow = true;

            NGUITools.SetActiveSelf(Panel, true);
            _opened = true;
        }
        else
        {
            NGUITools.SetActiveSelf(Panel, false);
            _opened = false;
        }

    }

    /// <summary>
    /// Called by the chosen PopupItem. It sets the selection, closes the panel, raises
    /// OnItemSelected, and then reports the flipped click flag, just as OnClick does.
    /// </summary>
    void OnItemSelect(PopupItem item)
    {
        Selected = item.Text;

        Toggle();

        if (OnItemSelected != null)
        {
            OnItemSelected(Selected);
        }

        _isClicked = !_isClicked;
        if (onClickPopupController != null) {
            onClickPopupController(_isClicked);
        }
    }
}
