/*
 * Builds a UITable of warbot slot holders and later swaps the content inside them. Init creates
 * holders named "B slot #i" with an empty slot, "C slot #i" with a buy slot and "A slot #i" with a
 * warbot slot, storing each in _slots by name. Clicks pass the holder's name as the slot id to the
 * select or buy callback. SetEmptyWarbotSlot and SetWarbotSlot use that same id to replace a
 * holder's children. Every created item's UIDragCamera is given Camera, so dragging a slot scrolls
 * the view.
 */
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarbotSlotsController : MonoBehaviour
{
    private const int MaxSlotsCount = 1;

    public GameObject WarbotSlotPrefab;

    public GameObject EmptyWarbotSlotPrefab;

    public GameObject BuyWarbotSlotPrefab;

    public UIDraggableCamera Camera;

    private UITable _grid;

    /// <summary>
    /// Keys are holder names, so calling Init a second time throws ArgumentException on the
    /// repeated names.
    /// </summary>
    private Dictionary<string, GameObject> _slots = new Dictionary<string, GameObject>();

    private Action<string> _onSelectWarbot;

    private Action <string> _onBuyWarbotSlot;

    public void Init(int emptySlotsCount, Action<string> selectWarbot, Action<string> buyWarbotSlot)
    {
        List<Transform> tList = new List<Transform>();

        _grid = GetComponent<UITable>();
        _onSelectWarbot = selectWarbot;
        _onBuyWarbotSlot = buyWarbotSlot;

        var slotsCount = MaxSlotsCount - emptySlotsCount;
        // MaxSlotsCount is 1, so one B holder and one C holder are created, whatever
        // emptySlotsCount is.
        for (var i = 0; i < MaxSlotsCount; i++)
        {
            var slot = CreateSlot();
            slot.name = "B slot #" + i;
            _slots.Add(slot.name, slot);
            var initLocalPos = slot.transform.localPosition;
            var initLocalScale = slot.transform.localScale;

            var emptySlot = CreateEmptyWarbotSlotObject();
            // The lambda captures slot declared inside the loop body, so each holder's click
            // reports its own name.
            UIEventListener.Get(emptySlot).onClick = (GameObject gobj) => _onSelectWarbot(slot.name);
            emptySlot.transform.parent = slot.transform;
            // tList gathers the empty and buy objects so they can be offset once the table has
            // been laid out.
            tList.Add(emptySlot.transform);

            slot.transform.parent = _grid.transform;
            slot.transform.localPosition = initLocalPos;
            slot.transform.localScale = initLocalScale;
        }

        for (var i = 0; i < MaxSlotsCount; i++)
        {
            var slot = CreateSlot();
            slot.name = "C slot #" + i;
            _slots.Add(slot.name, slot);
            var initLocalPos = slot.transform.localPosition;
            var initLocalScale = slot.transform.localScale;

            var buySlot = CreateBuyWarbotSlotObject();
            UIEventListener.Get(buySlot).onClick = (GameObject gobj) => _onBuyWarbotSlot(slot.name);
            buySlot.transform.parent = slot.transform;
            tList.Add(buySlot.transform);

            slot.transform.parent = _grid.transform;
            slot.transform.localPosition = initLocalPos;
            slot.transform.localScale = initLocalScale;
        }
        
        // Three A holders are created regardless of the arguments.
        for (var i = 0; i < 3; i++)
        {
            var slot = CreateSlot();
            slot.name = "A slot #" + i;
            _slots.Add(slot.name, slot);
            var initLocalPos = slot.transform.localPosition;
            var initLocalScale = slot.transform.localScale;

            var warbotSlot = CreateWarbotSlot();
            UIEventListener.Get(warbotSlot).onClick = (GameObject gobj) => _onSelectWarbot(slot.name);
            warbotSlot.transform.parent = slot.transform;

            slot.transform.parent = _grid.transform;
            slot.transform.localPosition = initLocalPos;
            slot.transform.localScale = initLocalScale;
        }
        // After the reposition request, each gathered object is set to (0, -12, 0) in its holder's
        // local space; the A holders' warbot slots are not in tList.
        _grid.repositionNow = true;
        foreach (Transform tmp in tList)
            tmp.localPosition = new Vector3(0, -12, 0);
    }

    private GameObject CreateSlot()
    {
        // The object initializer sets the new GameObject's transform to local position zero and
        // scale one.
        return new GameObject
        {
            transform =
            {
                localPosition = Vector3.zero,
                localScale = Vector3.one
            }
        };
    }

    private GameObject CreateEmptyWarbotSlotObject()
    {
        var warbotSlot = Instantiate(EmptyWarbotSlotPrefab) as GameObject;
        // The prefab must carry a UIDragCamera, or GetComponent returns null and this line throws.
        warbotSlot.GetComponent<UIDragCamera>().draggableCamera = Camera;
        return warbotSlot;
    }

    private GameObject CreateBuyWarbotSlotObject()
    {
        var warbotSlot = Instantiate(BuyWarbotSlotPrefab) as GameObject;
        warbotSlot.GetComponent<UIDragCamera>().draggableCamera = Camera;
        return warbotSlot;
    }
    private GameObject CreateWarbotSlot()
    {
        var warbotSlot = Instantiate(WarbotSlotPrefab) as GameObject;
        warbotSlot.GetComponent<UIDragCamera>().draggableCamera = Camera;
        return warbotSlot;
    }

    public void SetEmptyWarbotSlot( string slotId)
    {
        // slotId must be a name created in Init, or the indexer throws. Destroy takes effect at
        // the end of the frame, so the child count stays the same while the loop runs and every
        // old child is removed.
        var slot = _slots[slotId];
        for (var i = 0; i < slot.transform.GetChildCount(); ++i)
        {
            Destroy(slot.transform.GetChild(i).gameObject);
        }
        var emptySlot = CreateEmptyWarbotSlotObject();
        UIEventListener.Get(emptySlot).onClick = (GameObject gobj) => _onSelectWarbot(slot.name);
        // Unlike in Init, the prefab's own local position is kept here, with no -12 offset.
        var initLocalPos = emptySlot.transform.localPosition;
        var initLocalScale = emptySlot.transform.localScale;
        emptySlot.transform.parent = slot.transform;
        emptySlot.transform.localPosition = initLocalPos;
        emptySlot.transform.localScale = initLocalScale;
        _grid.repositionNow = true;
    }

    public void SetWarbotSlot(string slotId, WarbotComplexInfo warbot)
    {
        var slot = _slots[slotId];
        for (var i = 0; i < slot.transform.GetChildCount(); ++i)
        {
            Destroy(slot.transform.GetChild(i).gameObject);
        }

        var warbotSlot = Instantiate(WarbotSlotPrefab) as GameObject;
        UIEventListener.Get(warbotSlot).onClick = (GameObject gobj) => _onSelectWarbot(slot.name);
        warbotSlot.GetComponent<UIDragCamera>().draggableCamera = Camera;
        // WarbotSlotOld receives the warbot so the slot can display it.
        warbotSlot.GetComponent<WarbotSlotOld>().Init(warbot);

        var initLocalPos = warbotSlot.transform.localPosition;
        var initLocalScale = warbotSlot.transform.localScale;
        warbotSlot.transform.parent = slot.transform;
        warbotSlot.transform.localPosition = initLocalPos;
        warbotSlot.transform.localScale = initLocalScale;
        // The table is laid out again once the replaced content is in place.
        _grid.repositionNow = true;
    }
}
