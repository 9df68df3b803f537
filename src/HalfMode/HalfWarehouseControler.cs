/*
 * Panel that lets the player pick either impacts or warbots and returns the choice through
 * GetSelectedImpact or GetSelectedWarBot. Init must run first: it wires the Accept and Exit
 * buttons and creates empty data lists. InitWarbotsInfo and InitImapactsInfo copy data in,
 * SelectedImpact and Selected preload the current choice, and Show fills the matching child view
 * and opens the panel. Accept sends the selection for the current mode; Accept and Exit both hide
 * the panel and stop the child views adding entries.
 */
using System;
using System.Collections.Generic;
using HalfMode;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using UnityEngine;
using Net.Galreto.Warbots.Server.Connection;


/// <summary>
/// Half warehouse controler.
/// </summary>
namespace HalfMode
{
	public class HalfWarehouseControler : MonoBehaviour 
	{
		#region PUBLIC VAR
		/// <summary>
		/// Mode last passed to Show; OnAcceptBtnClick reads it to choose which callback fires.
		/// </summary>
		public  ENUM_HALF_CONTROLER thisEnum;
		
		
		public ContentItems ContentItems;
		public HalfModules Modules;
		public HalfModulesWarbot ModulesWarBots;
		public GameObject DetailBtn;
		public GameObject AcceptBtn;
		public GameObject ExitBtn;
		
		public UILabel Label;
		public UILabel LabelButtonDetail;
		public HalfDetailController Details;
		
		
		
		public Action<List<PreparationMissionSlot>> GetSelectedWarBot;
		public Action<List<HalfModuleInfo>> GetSelectedImpact;
		#endregion
		
		#region PRIVATE VAR	
		private List<WarbotInfo> 	mvWarbotInfo;	
		private List<Warbot> 		mvWarbot;

		private List<WarehouseItem> mvWarehouseItem;
		
		private bool mIsInitWarbots;
		private bool mIsInitImpacts;
		#endregion
		
		#region PUBLIC METHODS
		public enum ENUM_HALF_CONTROLER
		{
			IMPACT,
			WARBOT,
		}
		
		
		/// <summary>
		/// Set true by InitWarbotsInfo and reset to false by Init; only subclasses can set it
		/// directly.
		/// </summary>
		public bool IsInitWarbots {
			get {
				return mIsInitWarbots;
			}
			protected set {
				mIsInitWarbots = value;
			}
		}

		public bool IsInitImpacts {
			get {
				return mIsInitImpacts;
			}
			protected set {
				mIsInitImpacts = value;
			}
		}

		
		public void Start()
		{
		}
		
		public void Init () {
			UIEventListener.Get(AcceptBtn).onClick = new UIEventListener.VoidDelegate((go) => {
				OnAcceptBtnClick();
			});
			
			UIEventListener.Get(ExitBtn).onClick = new UIEventListener.VoidDelegate((go) => {
				OnExitBtnClick();	
			});
			mvWarbotInfo = new List<WarbotInfo>();
			mvWarbot = new List<Warbot>();
			mvWarehouseItem = new List<WarehouseItem>();
			mIsInitImpacts = false;
			mIsInitWarbots = false;
		}
		
		/// <summary>
		/// HalfModules looks these ids up as it adds tiles, so this must be called before Show
		/// opens impact mode.
		/// </summary>
		public void SelectedImpact (List<string> nameSelectImpacts)
		{
			Modules.SetSelectImpacts(nameSelectImpacts);
		}
		
		public void Selected (List<string> nameWarbots)
		{
			ModulesWarBots.WarbotSlots.SetSelectWarbots(nameWarbots);
		}
		
		public void InitWarbotsInfo (List<WarbotInfo> infos, List<Warbot> warbots)
		{
			// Copies into new lists, so later changes to the caller's lists do not reach this
			// panel.
			mvWarbotInfo = new List<WarbotInfo>();
			mvWarbotInfo.AddRange(infos);
			
			mvWarbot = new List<Warbot>();
			mvWarbot.AddRange(warbots);
			
			mIsInitWarbots = true;
		}
		
		public void InitImapactsInfo(List<WarehouseItem> warehouseItems)
		{
			mvWarehouseItem = new List<WarehouseItem>();
			mvWarehouseItem.AddRange(warehouseItems);
			
			mIsInitImpacts = true;
		}
		
		public void Show (ENUM_HALF_CONTROLER enumControler)
		{
			thisEnum = enumControler;
			NGUITools.SetActive(DetailBtn, false);
			// Tiles from an earlier opening are hidden before either mode is filled.
			Modules.Clear();
			UILocalize lab = Label.GetComponent<UILocalize>();
			UILocalize labDetail = LabelButtonDetail.GetComponent<UILocalize>();
			
			if(enumControler == ENUM_HALF_CONTROLER.IMPACT)
			{
				Modules.Init(mvWarehouseItem);
				lab.key = "IMPACTS";
				labDetail.key = "DIALOG_IMPACTS_BUTTON_TEXT";
			}
			else
			{
				ModulesWarBots.Init(mvWarbotInfo, mvWarbot);
				lab.key = "WARBOTS";
				labDetail.key = "DIALOG_WARBOTS_BUTTON_TEXT";
			}

			lab.Localize();
			labDetail.Localize();
			
			NGUITools.SetActiveSelf(gameObject, true);
			// Only when this object has a Camera component is its DragCameraToTop asked to
			// reposition.
			if (camera!=null)
				camera.GetComponent<DragCameraToTop>().Reposition();
		}
		
		#endregion

		#region PRIVATE METHODS

		
		private void OnExitBtnClick()
		{
			NGUITools.SetActiveSelf(gameObject, false);
			// Clearing NeedToCreate stops HalfModules' per-frame tile creation if the panel closes
			// while it is still filling.
			Modules.NeedToCreate = false;
			ModulesWarBots.WarbotSlots.NeedToCreate = false;
			Modules.Clear();
		}
		
		private void OnAcceptBtnClick() {
			if(thisEnum == ENUM_HALF_CONTROLER.WARBOT)
			{
				if ( GetSelectedWarBot != null){
					GetSelectedWarBot(ModulesWarBots.WarbotSlots.GetSelectWarbots());
				}
			}
			else
			{
				if ( GetSelectedImpact != null){
					// GetSelectImpacts returns HalfModules' live list; the Clear below replaces
					// that field with a new list, so the list passed here keeps its entries.
					GetSelectedImpact(Modules.GetSelectImpacts());
				}
			}
			
			NGUITools.SetActiveSelf(gameObject, false);
			Modules.Clear();
			Modules.NeedToCreate = false;
			ModulesWarBots.WarbotSlots.NeedToCreate = false;
			
			// In either mode, during the tutorial's select-warbot step, the tutorial moves to
			// PREPARATION_MISSION_1_END_TUTORIAL if FindTutorialKey reports the first
			// Tutorial_Select_Impact key, and to PREPARATION_MISSION_1_NIRA_IMPACT otherwise.
			if(Net.Galreto.Warbots.Context.IsActiveTutorial && 
				Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT){
				TutorialController.eTutorial tutorial = Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Impact[0];
				if(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().FindTutorialKey(tutorial)){
					Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL);
				}else{
					Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT);
				}
			}
		}
		#endregion
	}
}
