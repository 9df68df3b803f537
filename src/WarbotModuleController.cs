/*
 * Builds and drives a 3x3 grid of internal-module slots under PointBase, fills them with module
 * data, and reports slot clicks and deletions through the two callbacks. Init must run first
 * because it creates mvModuleInfo, which every other method walks. SetCountActiveModule decides
 * which leading slots are usable. addInformation counts each filled module, so Check can compare
 * that count with the usable limit. Clear empties every slot and resets both counts.
 */
using Net.Galreto.Warbots.Model;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;

public class WarbotModuleController : MonoBehaviour {
	public GameObject PointBase; 
	public GameObject PrefabModuleInfo;
	private List<GameObject> mvPoint;
	public List<ModuleInfo> mvModuleInfo;
	public Action<TargetModule, WarehouseItem> _OnClickModule;
	public Action<string> _OnDeleteModule;
	private ModuleInfo _CurrentModule;
	public GameObject TeleportationButton;
	public int IndexPositionInternalModule;
	private int MaxCount;
	private int CurrentCount;

	public void Init(){
		mvModuleInfo = new List<ModuleInfo>();
		int k = 0;
		// k is the row and i%3 the column, so i=4 gives row 1, column 1, placed at (250, -310).
		for (int i = 0; i < 9; i++) {
			if(i!=0 && i%3 == 0){
				k++;
			}
			var exp = NGUITools.AddChild(PointBase ,PrefabModuleInfo);
			exp.transform.localPosition = new Vector3(100 + (i%3) * 150,-160 - k * 150,0);
			exp.transform.localScale = new Vector3(0.55f,0.55f,0.55f);
			exp.GetComponent<ModuleInfo>().Init(null);
			exp.GetComponent<ModuleInfo>().Base.depth = 8 + i;
			mvModuleInfo.Add(exp.GetComponent<ModuleInfo>());
			exp.GetComponent<ModuleInfo>().SetState(ModuleInfo.moduleState.Inactive);
			UIEventListener.Get(exp).onClick = OnClickDetail;
		}
		TeleportationButton.GetComponent<TeleportationButtonController>().Init();
	}

	private void OnClickDetail(GameObject go) {
		
		// The previous slot is deselected before switching, even when the new one turns out to be
		// Inactive.
		if(_CurrentModule != null){
			_CurrentModule.Selected = false;
		}
		_CurrentModule = go.GetComponent<ModuleInfo>();
		// Clicks on Inactive slots stop here with no selection and no callback.
		if(_CurrentModule != null && _CurrentModule.ModuleState == ModuleInfo.moduleState.Inactive){
			return;
		}
		_CurrentModule.Selected = true;
		IndexPositionInternalModule = mvModuleInfo.FindIndex(g => g == go.GetComponent<ModuleInfo>());

		if (Context.IsActiveTutorial && Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_SLOT) { 
			Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.HANGAR_4_SELECT_MODULE_WAREHOUSE);
		}
		
		if(_OnClickModule != null){
			// The slot's WarehouseItem is passed as it is, and it can be null for an empty Normal
			// slot.
			_OnClickModule(TargetModule.InternalModule, _CurrentModule._module);
		}
	}
	
	private void OnDeleteDetail(DeleteItemFromDelta go){

		if(go.GetComponent<ModuleInfo>().ModuleState == ModuleInfo.moduleState.Inactive){
			return;
		}
		
		var Index = mvModuleInfo.FindIndex(g => g == go.GetComponent<ModuleInfo>());

		float MaxSize = 3;
		float row = 3;   // строки
		// Same grid layout as Init: Index 5 gives colon 1 and k 2, so the slot returns to (400,
		// -310).
		float colon = Mathf.Floor(Index/row);  // cтолбец
		float k = (Index%MaxSize);

		go.transform.localPosition = new Vector3(100 + k * 150,-160 - colon * 150,0);
		go.GetComponent<ModuleInfo>().DestroyModule();

		// The id is read after DestroyModule and is sent only if the slot still holds a module.
		if(_OnDeleteModule != null && go.GetComponent<ModuleInfo>()._module != null){
			_OnDeleteModule(go.GetComponent<ModuleInfo>()._module.Id);
		}
	}

	public void SetStatus(Warbot warbot, WarbotInfo warbotInfo){

		TeleportationButton.GetComponent<TeleportationButtonController>().SetStateButton(warbotInfo.TeleportActivated);
	}	


	public void Clear(){

		foreach(var itm in mvModuleInfo) {
			if(itm._module != null) {
				itm._module = null;
				itm.DestroyModule();
			}
		}
		CurrentCount = 0;
		// With every module cleared, a count of 0 marks all slots Inactive.
		SetCountActiveModule(0);
	}

	public void SetCountActiveModule(int count){
		MaxCount = count;
		for (int i = 0; i < mvModuleInfo.Count; i++) {
			// With count 4, slots 0 to 3 become Normal, and later slots become Blocked if filled,
			// otherwise Inactive.
			if(i >= count){
				if(mvModuleInfo[i]._module != null){
					mvModuleInfo[i].SetState(ModuleInfo.moduleState.Blocked);
				}
				else {
					mvModuleInfo[i].SetState(ModuleInfo.moduleState.Inactive);
				}
				continue;
			}
			mvModuleInfo[i].SetState(ModuleInfo.moduleState.Normal);
		}
	}

	public void addInformation(InternalModuleInstanceInfoDTO module, int index) {
		if(module == null) {
			return;
		}
		var item = new WarehouseItem();
		item.Id = module.InstanceId;
		item.ModuleId = module.ModuleId;
		item.Instance = module;
		item.IsInternalModule = true;

		// An out-of-range index skips the display but still counts toward CurrentCount.
		if(mvModuleInfo.Count > index) {
			mvModuleInfo[index].RevertNormalImage();
			mvModuleInfo[index].Init(item,false);
		}

		CurrentCount++;
	}

	public bool Check(){
		// True when more modules were added than the active-slot limit allows.
		return MaxCount<CurrentCount;
	}
}
