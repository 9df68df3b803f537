/*
 * Window for choosing impacts and their counts before a mission. InitInformation builds one
 * PreparationMissionImpact row per distinct impact id and wires the row, plus, minus and window
 * buttons. SetModuleSelected applies a selection made elsewhere. The Select button turns the
 * selected rows into new WarehouseItem entries, sends them through GetSelectedImpact and hides the
 * window, while Cancel and Exit only hide it.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using NewSoundManager;
using System;

public class PreparationMissionImpactWindow : MonoBehaviour {
	public UITable MainPanel; 
	public GameObject PrefabPreparationMissionImpact;
	private List<WarehouseItem> mvWarehouseItem;
	public bool IsInitImpacts;
	private List<GameObject> mvImpacts;
	private GameObject SelectImpact;

	public GameObject SelectButton;
	public GameObject CancelButton;
	public GameObject ExitButton;
	
	public Action<List<WarehouseItem>> GetSelectedImpact;
	
	

	public void InitInformation(List<WarehouseItem> items)
	{
		mvWarehouseItem = new List<WarehouseItem>();
		mvWarehouseItem.AddRange(items);
		IsInitImpacts = true;
		
		mvImpacts = new List<GameObject>();
		
		// Items that share an Id merge into one row: ids A with count 2 and A with count 3 give a
		// single row that received AddMaxCount(2) and then AddMaxCount(3).
		foreach(WarehouseItem elem in items)
		{
			bool isContain = false;
			foreach(GameObject impact in mvImpacts)
			{
				if(impact.GetComponent<PreparationMissionImpact>().ImpactId == elem.Id){
					impact.GetComponent<PreparationMissionImpact>().AddMaxCount(elem.Count);
					isContain = true;
					break;
				}
			}
			
			if(isContain){
				continue;
			}
			
			GameObject temp = NGUITools.AddChild(MainPanel.gameObject, PrefabPreparationMissionImpact);
			PreparationMissionImpact impact2 = temp.GetComponent<PreparationMissionImpact>();
			impact2.Init(elem);
			impact2.AddMaxCount(elem.Count);
			mvImpacts.Add(temp);
			
			UIEventListener.Get(temp).onClick = OnClickImpact;
			UIEventListener.Get(impact2.ButtonMinus).onClick = OnClickButton;
			UIEventListener.Get(impact2.ButtonPlus).onClick = OnClickButton;
		}
		
		MainPanel.repositionNow = true;
		MainPanel.Reposition();
		
		UIEventListener.Get(SelectButton).onClick = OnClickSelectButton;
		UIEventListener.Get(CancelButton).onClick = OnClickExitButton;
		UIEventListener.Get(ExitButton).onClick = OnClickExitButton;
	}
	

	/// <summary>
	/// Plus and minus presses arrive here. A row that is already selected takes the click at once,
	/// while an unselected row takes it only when fewer than five rows are selected.
	/// </summary>
	void OnClickButton(GameObject go)
	{
		PreparationMissionImpact impact = null;
		foreach(GameObject elem in mvImpacts){
			if(elem.GetComponent<PreparationMissionImpact>().ButtonMinus == go || elem.GetComponent<PreparationMissionImpact>().ButtonPlus == go){
				if(elem.GetComponent<PreparationMissionImpact>().Select)
				{
					elem.GetComponent<PreparationMissionImpact>().OnClickButton(go);
					return;
				}
				else
				{
					impact = elem.GetComponent<PreparationMissionImpact>();
				}
				break;
			}
		}
		// Reached only for a row that is not yet selected. In the tutorial's impact-add step, the
		// tutorial moves to PREPARATION_MISSION_1_END_TUTORIAL if FindTutorialKey reports the
		// first Tutorial_Select_Warbot key, and to PREPARATION_MISSION_1_NIRA_WARBOT otherwise.
		if(Net.Galreto.Warbots.Context.IsActiveTutorial && 
			Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_IMPACT_ADD){
			TutorialController.eTutorial tutorial = Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Warbot[0];
			if(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().FindTutorialKey(tutorial)){
				Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL);
			}else{
				Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT);
			}
		}
		int count = 0;
		foreach(GameObject elem in mvImpacts){
			if(elem.GetComponent<PreparationMissionImpact>().Select)
			{
				count++;
			}
		}
		// Example: with five rows selected, pressing plus on a sixth row is ignored, while rows
		// already selected still respond.
		if(count < 5){
			impact.OnClickButton(go);
		}
	}
	
	public void SetModuleSelected(List<HalfModuleInfo> module)
	{
		// Every row is first reset to unselected with count 0, then selected with the matching
		// tile's full warehouse count; null entries are skipped.
		foreach(GameObject elem in mvImpacts)
		{
			elem.GetComponent<PreparationMissionImpact>().Select = false;
			elem.GetComponent<PreparationMissionImpact>().SetCount(0);
			foreach(HalfModuleInfo item in module)
			{
				if(item == null){
					continue;
				}
				if(elem.GetComponent<PreparationMissionImpact>().ImpactId == item._module.Id)
				{
					elem.GetComponent<PreparationMissionImpact>().Select = true;
					elem.GetComponent<PreparationMissionImpact>().SetCount(item._module.Count);
					break;
				}
			}
		}
	}
	
	void OnClickExitButton (GameObject go)
	{
		Active(false);
	}
	
	void OnClickSelectButton(GameObject go)
	{
		List<WarehouseItem> list = new List<WarehouseItem>();
		
		
		foreach(GameObject elem in mvImpacts)
		{
			if(elem.GetComponent<PreparationMissionImpact>().Select)
			{
				PreparationMissionImpact item = elem.GetComponent<PreparationMissionImpact>();
				
				// Fresh items are built so the receiver gets only the id, the chosen count and the
				// impact flag, not the row's own WarehouseItem.
				WarehouseItem temp = new WarehouseItem();
				
				temp.Id = item.WarehouseItem.Id;
				temp.Count = (int)item.Count;
				temp.IsImpact = true;
				
				list.Add(temp);
			}
		}
		
		if(GetSelectedImpact != null){
			GetSelectedImpact(list);
		}
		
		Active(false);
	}
	
	/// <summary>
	/// Clicking a row itself only plays a button sound.
	/// </summary>
	void OnClickImpact(GameObject go)
	{
		NewSoundManager.SoundsManager.Instance.AddSound(
		Net.Galreto.Warbots.Context.ServiceGO,
		"BUTTON_SOUND_ID_1",
		0f,
		1f);
	}

	public void Active(bool active)
	{
		NGUITools.SetActive(this.gameObject,active);
	}

	void Start () {
	}
	
	void Update () {
	
	}
}
