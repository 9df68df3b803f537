/*
 * Holds the warbot lists for the selection panel and rebuilds WarbotSlots from them. Init stores
 * both lists, rebuilds the slots and only then sets isInit. The two slot callbacks only log.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;
using HalfMode;

namespace HalfMode
{
	public class HalfModulesWarbot : MonoBehaviour 
	{
		public WarbotSlotControler 	WarbotSlots	;
		public UITable Container;
		public Transform UICamera;
		public bool isInit;
		
		private Connection 			_conn;
		private HangarService 		_hangar;
		private List<WarbotInfo> _warbotInfos = new List<WarbotInfo>();
		private List<Warbot> _warbots = new List<Warbot>();
		
		public void Init ( List<WarbotInfo> _info, List<Warbot> _war )
		{
			// The caller's lists are stored by reference, so later changes to them show up on the
			// next rebuild.
			_warbots = _war;
			_warbotInfos = _info;
			UpdateWarbots();
			
			isInit = true;
		}

		private void UpdateWarbots ()
		{
			if(WarbotSlots != null){
				WarbotSlots.Clear();
			}
			
			// Slots are built from _warbots first, then updated with the matching _warbotInfos.
			WarbotSlots.Init(_warbots, Container, OnWarbotSelected, OnWarbotSlotClicked, UICamera);
			WarbotSlots.UpdateInfo(_warbotInfos);
		}
		
		public void OnWarbotSelected (PreparationMissionSlot slot) {
			Log.Debug("warbot selected");
			
		}
		
		public void OnWarbotSlotClicked (PreparationMissionSlot slot) {
			Log.Debug("warbotslot clicked");
		}
	}
}
