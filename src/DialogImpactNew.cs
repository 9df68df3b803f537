/*
 * Shows a dialog where the player picks impacts from warehouse items for a mission.
 * InitInformation builds one cell per distinct item Id under the panel and wires the plus, minus,
 * select, cancel and exit buttons. The plus and minus buttons pass through OnClickButton, which
 * caps the number of selected cells at five. SetModuleSelected can then restore an earlier choice.
 * The select button turns the selected cells into new WarehouseItem objects, hands them to the
 * stored callback, advances the tutorial if needed and hides the dialog. The dialog and its ZMask
 * are always shown or hidden together.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;

public class DialogImpactNew : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject ZMask;
    public WBPanel WbPanel;
	public UnityEngine.GameObject PrefabPreparationMissionImpact;

    private System.Collections.Generic.List<WarehouseItem> mvWarehouseItem;
	public bool IsInitImpacts;
	private System.Collections.Generic.List<UnityEngine.GameObject> mvImpacts;

	private UnityEngine.GameObject SelectImpact;

	public UnityEngine.GameObject SelectButton;

	public UnityEngine.GameObject CancelButton;
	public UnityEngine.GameObject ExitButton;

	public System.Action<System.Collections.Generic.List<WarehouseItem>> OnActionSelectedImpact;

	public UnityEngine.GameObject ImpactMissing;

	/// <summary>
	/// Sorting runs only when the dialog opens, so the panel is reordered after the cells have been
	/// built.
	/// </summary>
	public void ShowDialog(bool IsShow)
	{
		Show(IsShow);
		if(IsShow)
			WbPanel.Sort();
	}
	
	public void InitInformation(System.Collections.Generic.List<WarehouseItem> items, System.Action<System.Collections.Generic.List<WarehouseItem>> OnActiveImpact, bool isPvP, bool isShow)
	{
		if(items == null || items.Count <= 0)
		{
			this.ImpactMissing.SetActive(true);
		}
		
		Show(isShow);
        this.OnActionSelectedImpact = OnActiveImpact;
        // The items are copied into a fresh list, so later changes to the caller's list do not
        // reach the dialog.
        mvWarehouseItem = new System.Collections.Generic.List<WarehouseItem>();
        if(items!=null)
		    this.mvWarehouseItem.AddRange(items);

		this.IsInitImpacts = true;
		this.mvImpacts = new System.Collections.Generic.List<UnityEngine.GameObject>();
		// The panel is initialised and cleared before rebuilding, so calling this again does not
		// stack cells from an earlier call.
		this.WbPanel.Init();
		this.WbPanel.Clear();
        
		foreach(var module in this.mvWarehouseItem)
		{
			bool isHave = false;
			bool isPvpImpact = StaticPropertiesItem.GetImpact(module.ModuleId).pvp;


			// Items sharing an Id merge into one cell. With counts 3 and 2 for the same Id, the
			// first item creates the cell with AddMaxCount(3) and the second only calls
			// AddMaxCount(2) on it.
			foreach(var impacts in this.mvImpacts)
			{
				if(impacts.GetComponent<PreparationMissionImpact>().ImpactId == module.Id)
				{
					impacts.GetComponent<PreparationMissionImpact>().AddMaxCount(module.Count);
					isHave = true;
					break;
				}
			}
			
			if(isHave)
				continue;
				
			var impactsController = (UnityEngine.GameObject)NGUITools.AddChild(this.WbPanel.gameObject, this.PrefabPreparationMissionImpact);
			var impactsController2 = impactsController.GetComponent<PreparationMissionImpact>();
			impactsController2.Init(module);
			impactsController2.AddMaxCount(module.Count);
			this.mvImpacts.Add(impactsController);
			this.WbPanel.AddChild(impactsController);		
			UIEventListener.Get(impactsController).onClick = OnClickImpact;
            // In PvP, an impact not flagged for PvP gets no plus or minus handlers and is faded to
            // 0.2 alpha. Outside PvP, every cell is usable.
            if(isPvpImpact || !isPvP)
			{
				UIEventListener.Get(impactsController2.ButtonMinus).onClick = OnClickButton;
				UIEventListener.Get(impactsController2.ButtonPlus).onClick = OnClickButton;
			}
			else
			{
				float disableAlpha = 0.2f;
				impactsController2.SetAlpha(disableAlpha);
			}
		}

		UIEventListener.Get(this.SelectButton).onClick = OnClickSelectButton;
		UIEventListener.Get(this.CancelButton).onClick = OnClickExitButton;
		UIEventListener.Get(this.ExitButton).onClick = OnClickExitButton;
	}

	/// <summary>
	/// Обработчик кнопок, ставящий и забирающий импакты
	/// </summary>
	/// <param name="go">Кнопка минус или плюс, нажатая одной из ячеек импакта</param>
	private void OnClickButton(UnityEngine.GameObject go)
	{
		// The owning cell is found by matching its plus or minus button. A cell that is already
		// selected always gets the click, so its count can be changed or dropped at any time. An
		// unselected cell is only forwarded the click while fewer than five cells are selected.
		// With five selected, a click on a sixth cell is ignored.
		PreparationMissionImpact notSelect = null;
		
		foreach(var impacts in this.mvImpacts)
		{
			if(impacts.GetComponent<PreparationMissionImpact>().ButtonMinus == go 
				|| impacts.GetComponent<PreparationMissionImpact>().ButtonPlus == go)
			{
				if(impacts.GetComponent<PreparationMissionImpact>().Select)
				{
					impacts.GetComponent<PreparationMissionImpact>().OnClickButton(go);
					return; 
				}
				notSelect = impacts.GetComponent<PreparationMissionImpact>();
				break;
			}
		}
		
		int selected = 0;
		
		foreach(var impacts in this.mvImpacts)
		{
			if(impacts.GetComponent<PreparationMissionImpact>().Select)
			{
				selected++;
			}
		}
		
		//Если импактов выбрано меньше 5ти можно поставить
		if(selected < 5 && notSelect != null)
		{
			notSelect.OnClickButton(go);
		}
	}

	/// <summary>
	/// InitInformation must run first, because mvImpacts is only created there. Every cell is reset
	/// to unselected with a count of 0. A cell is then selected again only if a module with its Id
	/// is present. Null modules are skipped, and the first match wins.
	/// </summary>
	public void SetModuleSelected(System.Collections.Generic.List<WarehouseItem> modules)
	{
		foreach(var impacts in this.mvImpacts)
		{
			impacts.GetComponent<PreparationMissionImpact>().Select = false;
			impacts.GetComponent<PreparationMissionImpact>().SetCount(0);
			foreach(var module in modules)
			{
				if(module == null)
					continue;
					
				if(impacts.GetComponent<PreparationMissionImpact>().ImpactId == module.Id)
				{
					impacts.GetComponent<PreparationMissionImpact>().Select = true;
					impacts.GetComponent<PreparationMissionImpact>().SetCount(module.Count);
					break;
				}
			}
		}
	}

	private void OnClickExitButton(UnityEngine.GameObject go)
	{
		this.Show(false);
	}

	/// <summary>
	/// Сохранение выбранных импактов
	/// </summary>
	/// <param name="go">PreparationMissionImpact</param>
	private void OnClickSelectButton(UnityEngine.GameObject go)
	{
		// Each selected cell becomes a new item with its warehouse Id, the count truncated to int,
		// and IsImpact set.
		var selectWarehouseItem = new List<WarehouseItem>();
		foreach(var impacts in this.mvImpacts)
		{
			if(impacts.GetComponent<PreparationMissionImpact>().Select)
			{
				PreparationMissionImpact select = impacts.GetComponent<PreparationMissionImpact>();
				WarehouseItem newItem = new WarehouseItem();
				
				newItem.Id = select.WarehouseItem.Id;
				newItem.Count = (int)select.Count;
				newItem.IsImpact = true;
				
				selectWarehouseItem.Add(newItem);
			}
		}

		if(this.OnActionSelectedImpact != null)
		{
			OnActionSelectedImpact(selectWarehouseItem);
		}
		
		// During the impact step of the tutorial, the next step depends on whether the first
		// warbot-selection key is already recorded. If it is, the tutorial ends; otherwise it
		// moves on to the warbot step.
		if(Context.IsActiveTutorial && (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_IMPACT_ADD))
		{
			TutorialController.eTutorial tutorialKey = Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Warbot[0];
			
			if(Context.ServiceGO.GetComponent<TutorialController>().FindTutorialKey(tutorialKey))
			{
				Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL);
			}
			else
			{
				Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT);
			}
		}
		
		this.Show(false);
	}

	private void OnClickImpact(UnityEngine.GameObject go)
	{
		NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_1", 0, 1);
	}
	
	public void Show(bool active)
	{
		NGUITools.SetActive(this.gameObject, active);
		NGUITools.SetActive(ZMask, active);
	}
	void Start() {
	
	}
	
	void Update() {
	
	}
}
