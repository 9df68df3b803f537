/*
 * Builds a grid of PreparationMissionSlot objects, one per robot, and keys them by robot name.
 * Init destroys the old slots, then makes one slot per robot from the prefab under the UIGrid.
 * Each slot's dragging is tied to the UI camera and its click is sent to OnClickWarbotSlot, and
 * the grid is flagged for relayout. UpdateInfo sends each info record to its slot by name. Clicks
 * keep a single selection: the first click selects a slot and raises the selected callback, and a
 * second click on the same slot raises the clicked callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace HalfMode
{
    public class PreparationMissionSlots : MonoBehaviour
    {
        UIGrid _container;
        public GameObject WarbotSlotPrefab;
        /// <summary>
        /// Keyed by Warbot.Name, so two robots with the same name make Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, PreparationMissionSlot> _slots = new Dictionary<string, PreparationMissionSlot>();
        private PreparationMissionSlot _selectedWarbotSlot;
        private Action<PreparationMissionSlot> _onWarbotSlotSelected;
        private Action<PreparationMissionSlot> _onWarbotSlotClicked;

        public void Init(List<Warbot> warbots, UIGrid container, Action<PreparationMissionSlot> onWarbotSlotSelected, Action<PreparationMissionSlot> onWarbotSlotClicked, Transform uiCamera)
        {
            _container = container;
            _onWarbotSlotSelected = onWarbotSlotSelected;
            _onWarbotSlotClicked = onWarbotSlotClicked;

            Clear();

            for (int i = 0; i < warbots.Count; ++i)
            {
                Warbot warbot = warbots[i];
                var go = NGUITools.AddChild(_container.gameObject, WarbotSlotPrefab);
                go.GetComponent<UIDragCamera>().draggableCamera = uiCamera.GetComponent<UIDraggableCamera>();
                PreparationMissionSlot warbotSlot = go.GetComponent<PreparationMissionSlot>();
                warbotSlot.Init(warbot, true);
                warbotSlot.OnClickAction = OnClickWarbotSlot;
                // Object names follow list order: "A0", "A1" and so on.
                go.name = "A" + i;
                _slots.Add(warbot.Name, warbotSlot);
            }

            // The grid lays out its children again on its next update.
            _container.repositionNow = true;
        }

        public void UpdateInfo(List<WarbotInfo> warbotsInfo)
        {
            // Before Init, or after Clear, no slots exist and the info is ignored.
            if(_slots.Count <= 0)
                return;

            foreach (var info in warbotsInfo)
            {
                // The indexer throws KeyNotFoundException when an info names a robot that has no
                // slot.
                PreparationMissionSlot warbotSlot = _slots[info.Name];
                warbotSlot.UpdateInfo(info);
            }
        }

        /// <summary>
        /// The slot is added to _slots by its robot's name, so UpdateInfo and Clear reach it.
        /// </summary>
        public void AddNewWarbot(string name, Warbot warbot)
        {
            var go = NGUITools.AddChild(_container.gameObject, WarbotSlotPrefab);
            PreparationMissionSlot warbotSlot = go.GetComponent<PreparationMissionSlot>();
            warbotSlot.Init(warbot, true);
            // A new slot starts with the UnderConstruction banner; unlike Init, this path sets no
            // drag camera and names the object after the name argument.
            warbotSlot.Banner = NewHangar.WarbotSlotBanner.UnderConstruction;
            warbotSlot.OnClickAction = OnClickWarbotSlot;
            go.name = name;
            _slots.Add(warbot.Name, warbotSlot);
            _container.repositionNow = true;
        }

        private void OnClickWarbotSlot(GameObject _slot)
        {
            var warbotSlot = _slot.GetComponent<PreparationMissionSlot>();
            // A second click on the slot that is already selected keeps it selected and raises
            // only the clicked callback.
            if (warbotSlot == _selectedWarbotSlot)
            {
                if (_onWarbotSlotClicked != null)
                {
                    _onWarbotSlotClicked(warbotSlot);
                }
                return;
            }

            if (_selectedWarbotSlot != null)
            {
                _selectedWarbotSlot.Active = false;
            }

            _selectedWarbotSlot = warbotSlot;
            _selectedWarbotSlot.Active = true;

            if (_onWarbotSlotSelected != null)
            {
                _onWarbotSlotSelected(_selectedWarbotSlot);
            }
            
        }

        public void Clear()
        {
            _selectedWarbotSlot = null;
            foreach (var kvp in _slots)
            {
                // Skips entries whose objects Unity has already destroyed; Destroy itself takes
                // effect at the end of the frame.
                if (kvp.Value == null)
                    continue;
                Destroy(kvp.Value.gameObject);
            }
            _slots.Clear();
        }
    }
}
