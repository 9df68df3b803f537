/*
 * Lays out a list of objects in an NGUI table inside a draggable panel, either as one column or as
 * one row. Start caches the components, marks the controller started and runs Refresh. Before
 * that, Add only records objects and Refresh does nothing. Refresh puts every recorded object
 * under the table, repositions the table and sets the drag amount.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class ListPanelController : MonoBehaviour
{
    public enum OrientationType
    {
        Vertical, Horizontal
    }

    private UIPanel _panel;
    private UITable _table;
    private UIDraggablePanel _draggablePanel;

    public UIPanel Panel { get { return _panel; } }

    private readonly List<GameObject> _gos = new List<GameObject>();

    public float Padding;
    public OrientationType Orientation;

    private void Start()
    {
        _panel = GetComponent<UIPanel>();
        _draggablePanel = _panel.GetComponent<UIDraggablePanel>();
        _table = GetComponentInChildren<UITable>();
        _started = true;
        Refresh();
    }

    private bool _started;

    public void Clear()
    {
        foreach (GameObject go in _gos)
        {
            Destroy(go);
        }
        _gos.Clear();
    }

    public void Refresh()
    {
        if(!_started) return;

        Log.Debug("refresh");
        // нужно начать с учетом ориентации
        switch (Orientation)
        {
            // One column stacks the items vertically, dragging is set to the Y axis, and padding
            // goes between rows.
            case OrientationType.Vertical:
                _table.columns = 1;
                _draggablePanel.scale.Set(0, 1, 0);
                _table.padding.Set(0, Padding);
                break;
            case OrientationType.Horizontal:
                // Columns equal to the item count put every item in a single row.
                _table.columns = _gos.Count;
                _draggablePanel.scale.Set(1, 0, 0);
                _table.padding.Set(Padding, 0);
                break;
        }

        foreach (var go in _gos)
        {
            go.transform.parent = _table.transform;
            go.transform.localScale = Vector3.one;
        }

        _table.Reposition();

        _draggablePanel.SetDragAmount(1, 1, false);
    }

    public void Add(GameObject go)
    {
        _gos.Add(go);
        if (_started)
        {
            go.transform.parent = _table.transform;
            go.transform.localScale = Vector3.one;
        }
    }

    public void Remove(GameObject go)
    {
        // The object is destroyed even when it was not in the list.
        _gos.Remove(go);
        Destroy(go);
    }
}
