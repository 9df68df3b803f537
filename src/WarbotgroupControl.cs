/*
 * Shows one slot per warbot in the child slots of this object and ties slot clicks to camera and
 * scene selection. Each added warbot takes the next child slot, and the id-to-slot dictionary maps
 * in both directions. Selection through a click or through SelectWarbot runs OnActiveTab, which
 * first offers the id to Scene.ActiveImpactWarbot. Only if that declines does it move the
 * highlight, retarget the camera and select the warbot in the scene. The status setters send a
 * WarbotInfo to the slot with that id.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class WarbotgroupControl : MonoBehaviour {

    public GameObject GroupContainer;
    public WarBotCamera BotCamera;
    public CreateScene Scene;
    public int CurrentWarbotId;

    public GameObject WarbotSlotPrefab;

    private int _count = 0;
    /// <summary>
    /// Starts as the first added icon, so OnActiveTab can always clear the previous highlight
    /// without a null check.
    /// </summary>
    private HalfMode.PreparationMissionSlot lastSelected;

    private Dictionary<int, HalfMode.PreparationMissionSlot> _dictionary = new Dictionary<int, HalfMode.PreparationMissionSlot>();

    void Start()
    {
    }


    void Update()
    {
    }

    public List<string> GetNameAllWarbot()
    {
        var listNameWarbot = new List<string>();
        foreach (var pair in _dictionary)
        {
            listNameWarbot.Add(pair.Value.Warbot.Name);
        }
        return listNameWarbot;
    }

    public void AddWarbotIcon(int id, Warbot warbot)
    {
        if (!_dictionary.ContainsKey(id))
        {
            // The nth warbot goes into child n, so this object needs at least as many children as
            // warbots added.
            var slot = transform.GetChild(_count);
            var go = NGUITools.AddChild(slot.gameObject, WarbotSlotPrefab);
            var warbotIcon = go.GetComponent<HalfMode.PreparationMissionSlot>();
            _dictionary.Add(id, warbotIcon);
            if (lastSelected == null)
            {
                lastSelected = warbotIcon;
            }
            // The slot is already in the dictionary here, so OnActiveTab can resolve its id and
            // select the first warbot automatically.
            if (_count == 0)
            {
                OnActiveTab(go);
            }

            warbotIcon.Init(warbot, false);

            warbotIcon.OnClickAction = OnActiveTab;

            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = warbot.Name;
            warbotIcon.Name.transform.localScale = new Vector3(27, 27, 0);
            _count++;
            // Numbering starts at 1 because _count is incremented first.
            warbotIcon.NumberWarbot = _count;
        }
    }

    public void ShowNumberWarbots(bool show)
    {
        foreach (var pair in _dictionary)
        {
            if (show)
            {
                pair.Value.ShowNumber();
            }
            else
            {
                pair.Value.HideNumber();
            }
        }
    }

    private void OnActiveTab(GameObject _slot)
    {
        var slot = _slot.GetComponent<HalfMode.PreparationMissionSlot>();
        // i stays -1 if the slot is not in the dictionary.
        var i = -1;
        foreach (var pair in _dictionary)
        {
            if (pair.Value == slot)
            {
                i = pair.Key;
            }
        }

        if (Scene.ActiveImpactWarbot(i))
        {
            return;
        }

        // Selection changes only when the warbot exists in the scene and is active, so destroyed
        // or hidden warbots cannot take the camera.
        if (Scene.CharactersManager.Exist(DynamicObjectType.WARBOT, i) && Scene.CharactersManager.GetCharacter(DynamicObjectType.WARBOT, i).gameObject.activeSelf)
        {
            lastSelected.Active = false;
            lastSelected = slot;
            slot.Active = true;
            CurrentWarbotId = i;
            BotCamera.SetTarget(Scene.CharactersManager.GetCharacter(DynamicObjectType.WARBOT, i).transform);
            Scene.SelectWarbot(i);
        }
    }

    public void SelectWarbot(int id)
    {
        // An id equal to CurrentWarbotId, including the initial 0, is skipped.
        if (CurrentWarbotId != id)
        {
            HalfMode.PreparationMissionSlot slot = null;
            _dictionary.TryGetValue(id, out slot);
            if (slot != null)
            {
                OnActiveTab(slot.gameObject);
            }
        }
    }

    public void SetHealthShield(int id, float healthPercent, float shieldPercent)
    {
        var info = new WarbotInfo();
        info.Hp = 100;
        // Percentages are fractions from 0 to 1 mapped onto a fixed maximum of 100 and truncated.
        // For example, 0.755 becomes 75.
        info.CurrentHp = (int)(100 * healthPercent);
        info.Shield = 100;
        info.CurrentShield = (int)(100 * shieldPercent);
        _dictionary[id].UpdateInfo(info);
    }

    public void SetTeleport(int id)
    {
        var info = new WarbotInfo();
        info.Status = WarbotStatus.TELEPORTATION;
        _dictionary[id].UpdateInfo(info);
    }

    public void SetDestroy(int id)
    {
        var info = new WarbotInfo();
        info.Status = WarbotStatus.DESTROYED;
        _dictionary[id].UpdateInfo(info);
    }

    public void SetReady(int id)
    {
        var info = new WarbotInfo();
        // A null status clears the teleport or destroyed state on the slot.
        info.Status = null;
        _dictionary[id].UpdateInfo(info);
    }
}
