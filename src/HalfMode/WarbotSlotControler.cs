/*
 * Fills a UITable with PreparationMissionSlot objects, one per frame, and lets the user pick up to
 * MaxWarbots of them. Init keeps only robots with a chassis module, destroys old slots and starts
 * creation; each Update then adds the next slot until the list runs out. Every new slot reads its
 * data from _itemInfos, so UpdateInfo must run before the first Update after Init.
 * SetSelectWarbots must also run by then for its names to start selected. Clicks toggle a slot in
 * and out of the selection list.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace HalfMode
{
    public class WarbotSlotControler:MonoBehaviour
    {
        public UIDraggableCameraReposition UIDCamReposition;
        UITable _container;
        public GameObject WarbotSlotPrefab;
        private PreparationMissionSlot _selectedWarbotSlot;
        private Action<PreparationMissionSlot> _onWarbotSlotSelected;
        private Action<PreparationMissionSlot> _onWarbotSlotClicked;

        public void Init(List<Warbot> warbots, UITable container, Action<PreparationMissionSlot> onWarbotSlotSelected, Action<PreparationMissionSlot> onWarbotSlotClicked, Transform uiCamera)
        {
            // A new list replaces the old selection, so slots picked before this Init are no
            // longer returned.
            mvPreparationMissionSlot = new List <PreparationMissionSlot>();
            _items = new List<Warbot>();
            foreach (var warbot in warbots)
            {
                // Robots without a chassis module are skipped; _idx then counts the filtered list,
                // not the input list.
                if (warbot.ChasisModuleInstance == null)
                    continue;
                _items.Add(warbot);
            }
            _container = container;
            _onWarbotSlotSelected = onWarbotSlotSelected;
            _onWarbotSlotClicked = onWarbotSlotClicked;
            _uiCam = uiCamera;
            // Clear destroys the earlier slots but keeps _selectedItems.
            Clear();    
            _idx = 0;
            _needToCreate = true;
        }
        private Dictionary<string, PreparationMissionSlot> _slots = new Dictionary<string, PreparationMissionSlot>();

        private List<PreparationMissionSlot> mvPreparationMissionSlot; 
        List <string> _selectedItems = new List<string>();

        private Transform _uiCam;

        public bool NeedToCreate
        {
            get { return _needToCreate; }
            set { _needToCreate = value;}
        }

        private bool _needToCreate;
        private int _idx;
        private List<Warbot> _items;
        private Dictionary<string, WarbotInfo> _itemInfos;
        public void Update()
        {
            // Adds one slot per frame, so 10 robots take 10 frames. When none are left, or
            // creation was not requested, the flag is reset.
            if (_needToCreate && _idx < _items.Count)
            {
                AddWarbot();
                _idx++;
            }
            else
            {
                _needToCreate = false;
            }
        }

        private void AddWarbot()
        {
            Warbot warbot = _items[_idx];
            var go = NGUITools.AddChild(_container.gameObject, WarbotSlotPrefab);
            go.GetComponent<UIDragCamera>().draggableCamera = _uiCam.GetComponent<UIDraggableCamera>();
            PreparationMissionSlot warbotSlot = go.GetComponent<PreparationMissionSlot>();
            warbotSlot.Init(warbot, true);
            warbotSlot.OnClickAction = OnClickWarbotSlot;
            go.name = "A" + _idx;
            // Throws if UpdateInfo was never called or has no entry for this robot's name.
            var warbotInfo = _itemInfos[warbot.Name];
            warbotSlot.UpdateInfo(warbotInfo);
            // Names given to SetSelectWarbots start selected here, without the MaxWarbots check
            // that clicks go through.
            if (_selectedItems.Contains(warbot.Name))
            {
                mvPreparationMissionSlot.Add(warbotSlot);
                warbotSlot.Active = true;
            }
            _slots.Add(warbot.Name, warbotSlot);
            _container.Reposition();
            // The table and the draggable camera bounds are both refreshed after each added slot.
            UIDCamReposition.Reposition();
        }

        public void Selected(string name)
        {
            // Acts like a click on that slot, so it toggles the slot. It throws if no slot with
            // that name has been created yet.
            OnClickWarbotSlot(_slots[name].gameObject);
        }
        /// <summary>
        /// Limit on how many slots a click can select.
        /// </summary>
        private int MaxWarbots = 5;
        public void UpdateInfo(List<WarbotInfo> warbotsInfo)
        {
            // The dictionary is rebuilt on each call; a repeated name in the list makes Add throw.
            _itemInfos = new Dictionary<string, WarbotInfo>();
            foreach (var info in warbotsInfo)
            {
                _itemInfos.Add(info.Name, info);
            }
        }

        public void SetSelectWarbots(List<string> nameWarbots)
        {
            _selectedItems.Clear();
            // Only slots created after this call take these names into account.
            _selectedItems.AddRange(nameWarbots);
        }

        public List<PreparationMissionSlot> GetSelectWarbots()
        {
            // Returns the live selection list, so later clicks change what the caller holds.
            return mvPreparationMissionSlot;
        }

        private void OnClickWarbotSlot(GameObject _slot)
        {
            var warbotSlot = _slot.GetComponent<PreparationMissionSlot>();

            foreach (var _sw in mvPreparationMissionSlot)
            {
                if (_sw == warbotSlot)
                {
                    _sw.Active = false;
                    // The method returns right after Remove, so the foreach never continues over
                    // the changed list.
                    mvPreparationMissionSlot.Remove(warbotSlot);
                    return;
                }
            }

            // Once the selection is full, clicks on unselected slots are ignored.
            if (mvPreparationMissionSlot.Count >= MaxWarbots)
            {
                return;
            }

            mvPreparationMissionSlot.Add(warbotSlot);
            warbotSlot.Active = true;
        }

        public void Clear()
        {
            _selectedWarbotSlot = null;
            foreach (var kvp in _slots)
            {
                if (kvp.Value == null)
                    continue;
                Destroy(kvp.Value.gameObject);
            }
            _slots.Clear();
        }
    }
}
