/*
 * Builds and manages an NGUI table of MissionItem rows, keyed by mission type. Add creates a row
 * from the prefab, stretches its background to targetHorSize, points the row's click and
 * time-expired callbacks back here, and stores the row. A click selects that row: the previous row
 * is un-highlighted, the new row is highlighted, and OnSelectMissionTypeDTO is raised. Remove
 * deletes a row; if that row was selected, the selection moves to a remaining entry.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class MissionTypeDTOList : MonoBehaviour
{
    public UITable _table;
    public GameObject ItemPrefab;
    public UISprite targetHorSize;
    public Action<MissionTypeDTO> OnSelectMissionTypeDTO;
    public Action<MissionTypeDTO> OnMissionTimeExpired;
    /// <summary>
    /// Select and Remove index this map directly, so an unknown type throws KeyNotFoundException,
    /// and Add with a type already present throws ArgumentException from Dictionary.Add.
    /// </summary>
    private readonly Dictionary<MissionTypeDTO, MissionItem> _missionItems = new Dictionary<MissionTypeDTO, MissionItem>();
    private MissionItem _selected;
    public int Count { get { return _missionItems.Count; } }
    private void Start()
    {
    }

    public void Add(MissionTypeDTO missionType)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(this.ItemPrefab);
        var baseStr = obj.transform.FindChild("BaseSprite");
        if (baseStr == null)
        {
            Log.Error("can't find basetr");
        }
        var strechs = baseStr.GetComponents<UIStretch>();
        if (strechs == null)
        {
            Log.Error("strechs is null");
        }
        foreach (var item in strechs)
        {
            item.widgetContainer = this.targetHorSize;
        }
        obj.transform.parent = _table.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0, -15);
        MissionItem missionItem = obj.GetComponent<MissionItem>();
        missionItem.SetMissionTypeDTO(missionType);
        missionItem.SetSelected(false);
        missionItem.OnClickHandler = new Action<MissionItem>(OnClickItemHandler);
        missionItem.OnTimeExpiredHandler = new Action<MissionItem>(OnItemTimeExpired);
        _table.Reposition();
        _missionItems.Add(missionType, missionItem);
    }

    public void OnItemTimeExpired(MissionItem item)
    {
        if (OnMissionTimeExpired != null)
            OnMissionTimeExpired(item.MissionTypeDTO);
    }

    public void OnClickItemHandler(MissionItem item)
    {
        Select(item.MissionTypeDTO);
    }

    public void Select(MissionTypeDTO info)
    {
        MissionItem item = _missionItems[info];
        if (_selected != null)
        {
            _selected.SetSelected(false);
            _selected = null;
        }
        _selected = item;
        _selected.SetSelected(true);
        if (OnSelectMissionTypeDTO != null)
            OnSelectMissionTypeDTO(info);
    }

    public void Remove(MissionTypeDTO info)
    {
        MissionItem item = _missionItems[info];
        _missionItems.Remove(info);
        if (item == _selected)
        {
            if (_missionItems.Count > 0)
            {
                // Выделяем первую миссию
                foreach (KeyValuePair<MissionTypeDTO, MissionItem> pair in _missionItems)
                {
                    // Dictionary enumeration order is not guaranteed, so the first mission is
                    // whichever entry the enumerator yields. The break stops after one Select,
                    // which also raises OnSelectMissionTypeDTO for that entry.
                    Select(pair.Key);
                    break;
                }
            }
        }
        GameObject.Destroy(item.gameObject);
        // Destroy only takes effect at the end of the frame, so setting repositionNow asks the
        // table to lay out again on its next update rather than at once.
        _table.repositionNow = true;
    }
}
