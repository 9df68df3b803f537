/*
 * Fills a UITable with one HangarSlot per warbot, sorted by name, and tracks which slot is
 * selected. Clicking or double-clicking a slot moves the Active highlight to it and reports it
 * through the callbacks given to Init or set in _OnDoubleClickWarbotSlot. UpdateInfo routes each
 * WarbotInfo to its slot by warbot name. Each change asks the table to lay its children out again.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

using Net.Galreto.Warbots.Model;

namespace NewHangar
{
    public class HangarSlots : MonoBehaviour
    {
        /// <summary>
        /// Every slot GameObject made here, including those from AddNewWarbot and AddSlots, so
        /// Clear can destroy them all.
        /// </summary>
        private List<GameObject> mvHangarSlots;

        // variables
        private UITable _container;

        // settings
        public GameObject WarbotSlotPrefab;
        private HangarSlot _selectedWarbotSlot;
        private Action<HangarSlot> _onWarbotSlotSelected;
        private Action<HangarSlot> _onWarbotSlotClicked;
        public Action<HangarSlot> _OnDoubleClickWarbotSlot;

        /// <summary>
        /// Keyed by warbot name; Dictionary.Add throws if two warbots passed to Init share a name.
        /// </summary>
        public Dictionary<string, HangarSlot> _slots = new Dictionary<string, HangarSlot>();
        
        int CompareWarbotsByName(Warbot wb1, Warbot wb2)
        {
            return wb1.Name.CompareTo(wb2.Name);
        }

        // methods
        public void Init(List<Warbot> warbots, UITable container, Action<HangarSlot> onWarbotSlotSelected, Action<HangarSlot> onWarbotSlotClicked = null)
        {
            if (mvHangarSlots == null)
                mvHangarSlots = new List<GameObject>();

            _container = container;
            _onWarbotSlotSelected = onWarbotSlotSelected;
            _onWarbotSlotClicked = onWarbotSlotClicked;

            // Sorts the caller's list in place, so the caller also sees it reordered.
            warbots.Sort(CompareWarbotsByName);

            for (int i = 0; i < warbots.Count; i++)
            {
                var warbot = warbots[i];

                var go = NGUITools.AddChild(_container.gameObject, WarbotSlotPrefab);

                var ws = go.GetComponent<HangarSlot>();
                ws.Init(warbot);
                ws.OnClickAction = OnClickWarbotSlot;
                // During a tutorial, double-click is not wired, and in the select-warbot step each
                // slot starts flashing.
                if (!Net.Galreto.Warbots.Context.IsActiveTutorial)
                    ws.OnDoubleClickAction = OnDoubleClickAction;
                else
                {
                    if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SELECT_WARBOT)
                    ws.GetComponent<FlashButtonControll>().SetTutorialActive();
                }


                // Object names start with A when the warbot has a chassis module instance and B
                // otherwise, followed by its sorted index.
                if(warbot.ChasisModuleInstance == null )
                    go.name = "B" + i;
                else
                    go.name = "A" + i;

                mvHangarSlots.Add(go);
                _slots.Add(warbot.Name, ws);
            }
            
            _container.repositionNow = true;

        }

        public void UpdateInfo(List<WarbotInfo> warbotsInfo)
        {
            foreach (WarbotInfo info in warbotsInfo)
            {

                // The indexer throws if Init made no slot for info.Name.
                HangarSlot slot = _slots[info.Name];
                slot.UpdateInfo(info);
                // Warbots with a garage index get a leading 0 added to their object name on each
                // call.
                if (info.GarageIndex != null)
                    slot.name = "0" + slot.name;
            }
            _container.repositionNow = true;
        }

        public HangarSlot GetSlotByName(string name)
        {
            // Compares each slot's Warbot.Name rather than the key, returning the first match or
            // null.
            foreach(var s in _slots)
            {
                if (s.Value.Warbot.Name == name)
                    return s.Value;
            }

            return null;
        }

        public void AddSlots(GameObject slot)
        {
            if (mvHangarSlots == null)
                mvHangarSlots = new List<GameObject>();
            mvHangarSlots.Add(slot);
        }

        /// <summary>
        /// Slots made here are added to mvHangarSlots but not to _slots, so UpdateInfo and
        /// GetSlotByName never see them.
        /// </summary>
        public void AddNewWarbot(string name, Warbot warbot)
        {
            var go = NGUITools.AddChild(_container.gameObject, WarbotSlotPrefab);

            var ws = go.GetComponent<HangarSlot>();
            ws.Init(warbot);
            // New slots start with the under-construction banner and always get double-click,
            // whether or not a tutorial is active.
            ws.Banner = WarbotSlotBanner.UnderConstruction;
            ws.OnClickAction = OnClickWarbotSlot;
            ws.OnDoubleClickAction = (OnDoubleClickAction);

            go.name = name;
            AddSlots(go);
            
            _container.repositionNow = true;
        }
        

        /// <summary>
        /// Makes the same selection change as a single click, but reports to
        /// _OnDoubleClickWarbotSlot.
        /// </summary>
        private void OnDoubleClickAction(HangarSlot slot)
        {
            if (_selectedWarbotSlot != null)
            {
                _selectedWarbotSlot.Active = false;
            }
            _selectedWarbotSlot = slot;
            _selectedWarbotSlot.Active = true;

            if (_OnDoubleClickWarbotSlot != null)
            {
                _OnDoubleClickWarbotSlot.Invoke(_selectedWarbotSlot);
            }
        }


        

        // events
        private void OnClickWarbotSlot(HangarSlot slot)
        {
            // In the select-warbot tutorial step, clicking stops the slot's flashing.
            if (Net.Galreto.Warbots.Context.IsActiveTutorial)
            {
                if (Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_1_SELECT_WARBOT)
                    slot.GetComponent<FlashButtonControll>().DisableTutorialActive();
            }

            // Only one slot is highlighted: the previous one is switched off before the new one is
            // switched on.
            if (_selectedWarbotSlot != null)
            {
                _selectedWarbotSlot.Active = false;
            }
            _selectedWarbotSlot = slot;
            _selectedWarbotSlot.Active = true;

            if (_onWarbotSlotSelected != null)
            {
                _onWarbotSlotSelected.Invoke(_selectedWarbotSlot);
            }
        }

        public void Clear()
        {
            if (mvHangarSlots == null)
                mvHangarSlots = new List<GameObject>();
            
            // Works before Init too, since the list is created if missing; the selection and both
            // collections are emptied along with the destroyed objects.
            _selectedWarbotSlot = null;
            foreach (GameObject obj in mvHangarSlots)
            {
                NGUITools.Destroy(obj);
            }
            mvHangarSlots.Clear();
            _slots.Clear();
        }

    }
}
