/*
 * Builds and drives the research screen. Init lays out a fixed 4-by-3 grid of module slots with
 * connecting lines, plus five tier switches. UpdateInformation stores the module lists and server
 * totals and unlocks tiers. InitTier fills the grid for one tier and refreshes the big robot
 * picture, the info dialog and the grade counter. Init must run before UpdateInformation, which
 * indexes the tier buttons, and UpdateInformation must run before InitTier, which reads the stored
 * modules and totals. SaveClick keeps the last clicked slot across these calls so a refresh can
 * replay the selection, and tutorial steps reroute slot clicks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Net.Galreto.Warbots.Model;


namespace Net.Galreto.Warbots.Research
{
	public class ResearchWarbot : MonoBehaviour {


		public UITexture BigWarbot;
		public UILabel ResearchCount;
		
		/// <summary>
		/// Tier switch buttons in tier order, so index i holds the button for (TierEnum)i, and
		/// UpdateInformation unlocks index i+1 when tier i is complete.
		/// </summary>
		private List<GameObject> _tierButtons;
		/// <summary>
		/// Modules of the tier on show, in slot order: scanners, then hands, bodies and chassis,
		/// each category ordered by SortModule.
		/// </summary>
		private List<ResearchInfoModule> mvModule;
		private Warbot _warbot;
		private GameObject _modelWarbot;
		
		/// <summary>
		/// Slot indexes of the middle column in rows 0 to 3, since the slot in row i, column j sits
		/// at index i*3+j; the tutorial watches these four slots.
		/// </summary>
		private int IndexScanner = 1;
		private int IndexHand = 4;
		private int IndexBody = 7;
		private int IndexChassis = 10;
		
		public GameObject BaseSprite;
		public ResearchArmorController PrefabResearchArmorController;
		public ButtonSpecilizationController PrefabButtonSpecilizationController;
		public UISprite spriteLine;
		/// <summary>
		/// Last clicked slot. InitTier and the Update methods replay its click so the dialog
		/// follows the selection, and switching tier clears it.
		/// </summary>
		public GameObject SaveClick;
		
		public DialogInfoResearchController _DialogInfoResearchController;
		public DialogInfoController _DialogInfoController;

	
		public TierEnum CurentSelectTier;
		/// <summary>
		/// The twelve slots built by Init, in row-major order; they are reused for every tier and
		/// only shown or hidden.
		/// </summary>
		private List<ResearchArmorController> _mvResearchArmor = new List<ResearchArmorController>();
		public ResearchController ResearchController;
		
		/// <summary>
		/// Raised by CheckResearchModule with the first module found researching.
		/// </summary>
		public Action<ResearchInfoModule> OnInitModuleResearch;	
	
		private List<ResearchInfoModule> _ResearchScaners;
		private List<ResearchInfoModule> _ResearchBodys;
		private List<ResearchInfoModule> _ResearchHands;
		private List<ResearchInfoModule> _ResearchChasis;
		/// <summary>
		/// Holds scanners, bodies, hands and chassis in that order; this order, not the slot order,
		/// decides which researching module CheckResearchModule reports.
		/// </summary>
		private List<ResearchInfoModule> _AllModule;
		private TotalResearchInfoDTO totalResearchInfoDto;
		
		/// <summary>
		/// Must run once before UpdateInformation. Slot x is 650 + j*170 and y is -150 - i*130, so
		/// row 2, column 1 lands at (820, -410); the connecting lines use the same steps.
		/// </summary>
		public void Init()
		{
			_tierButtons = new List<GameObject>();
			
			for(int i = 0 ; i < 4 ; i++)
			{
				//создание линий по бокам и подложек под элементы

				if(i<3)
				{
					// Only three vertical lines are made, one between each pair of rows, rotated
					// 90 degrees and stepped by the same 130 as the rows.
					GameObject line = NGUITools.AddChild(BaseSprite, spriteLine.gameObject) ;
					line.transform.localScale = new Vector3(25,8,1);
					line.transform.localEulerAngles = new Vector3(0,0,90);
					Vector3 lineLocalPosition = new Vector3(+710, -272 + -i * 130, 0);
					line.transform.localPosition = lineLocalPosition;
				}
				
				for(int j = 0 ; j < 3 ; j++)
				{
					GameObject researchArmorController = NGUITools.AddChild(BaseSprite, PrefabResearchArmorController.gameObject) ;
					researchArmorController.transform.localScale = new Vector3(1,1,1);
					Vector3 pos0 = new Vector3(0 + 650 + j * 170, -150 + -i * 130, 0);
					researchArmorController.transform.localPosition = pos0;
	
					_mvResearchArmor.Add(researchArmorController.GetComponent<ResearchArmorController>());
					// Index Count-1 is the slot just added; its click goes to OnClickAction until
					// SetFlashModuleTutorial swaps it.
					_mvResearchArmor[_mvResearchArmor.Count - 1].OnClickAction = OnClickAction;
					_mvResearchArmor[_mvResearchArmor.Count - 1].gameObject.AddComponent<SoundButton>().nameSound = "22";
				
					//создание линий переходов между элементами
					if(j<2)
					{
						// Two horizontal links per row, after columns 0 and 1, and none after the
						// last column.
						GameObject line = NGUITools.AddChild(BaseSprite, spriteLine.gameObject) ;
						line.transform.localScale = new Vector3(58,8,1);
						Vector3 lineLocalPosition = new Vector3(j * 170 + 794, -210 + -i * 130, 0);
						line.transform.localPosition = lineLocalPosition;
					}
				}
			}
			
			//инициализация переключателей
			int AvalibleButton = 5;


			// All five buttons are first marked unavailable, and only the tier 1 button gets a
			// click handler here; UpdateInformation unlocks the others later. Init's second
			// argument is always true, because AvalibleButton is 5 and i stays below 5.
			for(int i = 0 ; i<5 ; i++)
			{
				var spec = NGUITools.AddChild(BaseSprite, PrefabButtonSpecilizationController.gameObject);
				spec.transform.localPosition = new Vector3(80 + i * 110, -70 , 0 );
				spec.GetComponent<ButtonSpecilizationController>().Init((TierEnum)i, i < AvalibleButton);
				spec.AddComponent<SoundButton>().nameSound = "1";
				spec.GetComponent<ButtonSpecilizationController>().SetAvaible(false);
				
				if(i==0)
				{
					spec.GetComponent<ButtonSpecilizationController>().SetAvaible(true);
					spec.GetComponent<ButtonSpecilizationController>().OnClickAction = OnClickActionTier;
				}
				
				_tierButtons.Add(spec);
			}
			

			

			// Marks the tier 1 button as pressed; CurentSelectTier is set to match right after.
			_tierButtons[0].GetComponent<ButtonSpecilizationController>().ClickToButton();
			
			CurentSelectTier = TierEnum.Tier_1;
			
		}
		
		/// <summary>
		/// Needs UpdateInformation to have run, since it reads _AllModule and totalResearchInfoDto;
		/// TiersInfo must hold an entry at the tier's index.
		/// </summary>
		public void InitTier(TierEnum tier)
		{
	

			
			mvModule = new List<ResearchInfoModule>();
			// The category order here differs from _AllModule, which puts bodies before hands.
			mvModule.AddRange(SortModule(_AllModule, _ResearchScaners, tier));
			mvModule.AddRange(SortModule(_AllModule, _ResearchHands, tier));
			mvModule.AddRange(SortModule(_AllModule, _ResearchBodys, tier));
			mvModule.AddRange(SortModule(_AllModule, _ResearchChasis, tier));
		
			// Indexes slots by module position, so more than 12 modules for a tier would run past
			// the grid; slots beyond the module count are hidden.
			for(int i = 0 ; i < _mvResearchArmor.Count ; i++)
			{
				_mvResearchArmor[i].gameObject.SetActive(i < mvModule.Count);
			}
			for(int i = 0 ; i < mvModule.Count ; i++)
			{	
				_mvResearchArmor[i].Init(mvModule[i], true);
				
			}
			
			CreateWarBot(); 
			// Uses CurentSelectTier, not the tier argument; OnClickActionTier sets it first, so
			// both agree.
			InitWarbotInfo(CurentSelectTier);
			if(SaveClick != null)
			{
				// Replays the remembered click so the dialog shows the selected module again
				// instead of the robot summary.
				OnClickAction(SaveClick);
				SaveClick.GetComponent<ResearchArmorController>().SetClick();
			}
			
			var _totalResearch = totalResearchInfoDto.TiersInfo[(int)tier].GradesToOpenNextTier;
			// A missing GradesToOpenNextTier shows as 0. Example: 3 researched out of 6 needed
			// prints the counts 3 and 6.
			int maxResearchCount = _totalResearch == null ? 0 : _totalResearch.Value;
			int currentResearchCount = totalResearchInfoDto.TiersInfo[(int)tier].ResearchedGrades;
			ResearchCount.text = string.Format("[66c8be]{0} [ffffff]{1}\n[66c8be]{2} [ffffff]{3}", 
				Localization.Localize("RESEARCH_LABEL_COUNT_GRADE"), currentResearchCount, 
				Localization.Localize("RESEARCH_LABEL_TOTAL_COUNT_GRADE"), maxResearchCount);

			CheckResearchModule();
		}
		
		/// <summary>
		/// Destroys only the slot objects; the tier buttons and lines stay under BaseSprite, and
		/// the list keeps its entries.
		/// </summary>
		public void Hide()
		{		
			foreach(var go in _mvResearchArmor)
			{
				Destroy(go.gameObject);
			}
		}

		/// <summary>
		/// Slot click handler. Every other slot is refreshed, the dialog shows this slot's module,
		/// and the tutorial may advance.
		/// </summary>
		void OnClickAction(GameObject obj)
		{	
			
			ResearchArmorController go = obj.GetComponent<ResearchArmorController>();
			
			foreach(ResearchArmorController controller in _mvResearchArmor)
			{
				if(controller == go)
				continue;
				
				controller.RefreshButton();
			}
			
			InitModuleInfo(go.researchInfoModule);

			if (Context.IsActiveTutorial)
			{
			    if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_SELECT)
			    {
			        // Clicking any middle-column slot moves the tutorial to its start-research
			        // step; clicks on other slots leave the tutorial where it is.
			        if (_mvResearchArmor[IndexScanner] == go ||
			            _mvResearchArmor[IndexHand] == go ||
			            _mvResearchArmor[IndexBody] == go ||
			            _mvResearchArmor[IndexChassis] == go)
			        {
			            Context.CurrentTutorial = TutorialController.eTutorial.RESEARCH_1_START_RESEARCH;
			            StartCoroutine(ResearchController.Wait(0f));
			        }
			    }
			    else if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_START_RESEARCH)
			    {
			        SetFlashButton(true);
			    }

			}

			// Stored last, so replays through SaveClick pass the same object and keep it selected.
			SaveClick = obj;
		}
		
		/// <summary>
		/// Reached only from unlocked buttons, since only they get this handler. SaveClick is
		/// cleared before InitTier so that a slot from the old tier is not replayed.
		/// </summary>
		void OnClickActionTier(GameObject obj)
		{
			foreach(var go in _tierButtons)
			{
				if(obj == go.gameObject)
				{
					go.GetComponent<ButtonSpecilizationController>().ClickToButton();
					var tier = go.GetComponent<ButtonSpecilizationController>()._EnumTier;
					SaveClick = null;
					
					CurentSelectTier = tier;
					
					InitTier(tier);
				}
				else
				{
					
					go.GetComponent<ButtonSpecilizationController>().Refresh();
				}
			}
		}
		
		/// <summary>
		/// Finds the slot by ModuleId, including hidden slots still holding a module from an
		/// earlier fill, and returns quietly if none matches.
		/// </summary>
		public void UpdateInformationModule(ResearchInfoModule module)
		{
			
			ResearchArmorController controller = _mvResearchArmor.Find(
				delegate(ResearchArmorController go) {
					return (go.researchInfoModule.ModuleId == module.ModuleId);
			    });
			
			if(controller == null)
			return;
			
			// The state comes from the parent armor's grade entry for this module's grade, the
			// same lookup that ResearchWarningDialog.InitArmor uses.
			controller.SetStateButton(module.GetParentArmor().parent.GetInfoGrade(module.GetParentArmor().gradeEnum).gradeState);
			
			if(SaveClick != null  && SaveClick.GetComponent<ResearchArmorController>().researchInfoModule == module)
			{ 
				OnClickAction(SaveClick);
				SaveClick.GetComponent<ResearchArmorController>().SetClick();
			}
		}
		
		/// <summary>
		/// Looks up the description by tier number: tier index 0 reads "TIER_1" and index 2 reads
		/// "TIER_3".
		/// </summary>
		private void InitWarbotInfo(TierEnum tier)
		{
			string name = "TIER_"+(((int)tier)+1);
			ModuleDescription warbotDescription = ModuleDescriptions.GetModuleDescriptionById(name);
			ResearchInfoWarbot _ResearchInfoWarbot = new ResearchInfoWarbot();
			_ResearchInfoWarbot._Warbot = _warbot;
			_ResearchInfoWarbot._TierWarbot = tier;
			
			_ResearchInfoWarbot.NameWarbot = warbotDescription.Name;
			_ResearchInfoWarbot.InfoWarBot = warbotDescription.Descr;
			_DialogInfoController.InitWarbot(_ResearchInfoWarbot);
			_DialogInfoController.gameObject.SetActive(true);
		}
		
		private void InitModuleInfo(ResearchInfoModule module)
		{
			_DialogInfoController.InitArmor(module);
			_DialogInfoController.gameObject.SetActive(true);
		}
		
		public void UpdateInformationButton(GradeState state)
		{
			if(SaveClick == null)
				return;
			
			SaveClick.GetComponent<ResearchArmorController>().SetStateButton(state);
		  
			OnClickAction(SaveClick);
			SaveClick.GetComponent<ResearchArmorController>().SetClick();
		}
		
		/// <summary>
		/// Loads the big robot picture for the selected tier from Resources: tier index 2 gives
		/// level 3 and the path ending "tier_03". Resources.Load returns null when no asset
		/// matches, which leaves the texture empty.
		/// </summary>
		public void CreateWarBot()
		{
			var level = (((int)CurentSelectTier) + 1);
			var strargs = "tier_0" + level;
			
			var pos = new Vector3(0, 0 , 0);
			var scale = new Vector3(0, 0 , 0);
			
			pos = new Vector3(31,-100,0);
			
			scale = new Vector3(620, 620,1);
			
			var texture = Resources.Load("UI/Atlass/BlueprintResearchBigRobot/"+strargs) as Texture;
			BigWarbot.transform.localPosition = pos;
			BigWarbot.transform.localScale = scale;
			
			BigWarbot.mainTexture = texture;
		}

		public void CreateWarbotInDetail(ResearchInfoModule scaner, ResearchInfoModule body, ResearchInfoModule chasis, ResearchInfoModule hand)
		{
			
		}
		
		/// <summary>
		/// Refills the stored lists in place, keeping the same list objects, and links every module
		/// to its parents across all categories. Needs Init first, because it indexes _tierButtons.
		/// </summary>
		public void UpdateInformation(List<ResearchInfoModule> scaners, 
		                              List<ResearchInfoModule> bodys, 
		                              List<ResearchInfoModule> hands, 
		                              List<ResearchInfoModule> chasis,
		                              TotalResearchInfoDTO _totalResearchInfoDto)
		{
			if(_ResearchChasis == null)
			_ResearchChasis = new List<ResearchInfoModule>();

			if(_ResearchBodys == null)
			_ResearchBodys = new List<ResearchInfoModule>();
			
			if(_ResearchHands == null)
			_ResearchHands = new List<ResearchInfoModule>();
			
			if(_ResearchScaners == null)
			_ResearchScaners = new List<ResearchInfoModule>();
			
			if(_AllModule == null)
			_AllModule = new List<ResearchInfoModule>();
			
			_ResearchScaners.Clear();
			_ResearchScaners.AddRange(scaners);
			
			_ResearchBodys.Clear();
			_ResearchBodys.AddRange(bodys);
			
			_ResearchHands.Clear();
			_ResearchHands.AddRange(hands);
			
			_ResearchChasis.Clear();
			_ResearchChasis.AddRange(chasis);
			
			_AllModule.Clear();
			_AllModule.AddRange(scaners);
			_AllModule.AddRange(bodys);
			_AllModule.AddRange(hands);
			_AllModule.AddRange(chasis);
			
			
			// Each module resolves its parents against the full list, so a parent may sit in
			// another category.
			foreach(ResearchInfoModule _module in _AllModule)
			{
				_module.AddParents(_AllModule);
			}
			
			totalResearchInfoDto = _totalResearchInfoDto;
		
			// Unlocks tier i+1 when tier i has enough grades. Example: 6 researched with 6 needed
			// unlocks button 1, and a missing requirement counts as 0, so it always unlocks.
			// Buttons are never locked again here, and the last tier has no next button.
			for(int i = 0 ; i < totalResearchInfoDto.TiersInfo.Length; i++)
			{
				
				var _totalResearch = totalResearchInfoDto.TiersInfo[i].GradesToOpenNextTier;
				int maxResearchCount = _totalResearch == null ? 0 : _totalResearch.Value;
				int currentResearchCount = totalResearchInfoDto.TiersInfo[i].ResearchedGrades;
				
				if(currentResearchCount >= maxResearchCount)
				{
					if (_tierButtons.Count > i + 1)
					{
						
						_tierButtons[i+1].GetComponent<ButtonSpecilizationController>().SetAvaible(true);
						_tierButtons[i+1].GetComponent<ButtonSpecilizationController>().OnClickAction = OnClickActionTier;
					}
					
				}				
				
			}
			
			
		}
		
		/// <summary>
		/// Orders one category's modules for one tier along their parent chain. It filters by tier,
		/// starts from the first module with no grades, and repeatedly steps to the module that the
		/// current one names in Parents. Modules without parents are left out. Example: A (no
		/// grades, parent B), B (parent C) and C (no parents) give A, B, which the reverse turns
		/// into B, A.
		/// </summary>
		private IEnumerable<ResearchInfoModule> SortModule(List<ResearchInfoModule> allModule, IEnumerable<ResearchInfoModule> mvModules, TierEnum tier)
		{
			var currentModule = new List<ResearchInfoModule>();
			
			foreach(var item in mvModules)
			{
				if(item.Tier == tier)
				{
					currentModule.Add(item);
				}
			}
			
			var sortMODULES = new List<ResearchInfoModule>();
			
			//ищем первый модуль
			var bigmodule = currentModule.Find(
				delegate(ResearchInfoModule go) {
					return go.InfoGrades.Count <= 0;
			    });
			

			// With no module lacking grades there is no chain start, so the tier's modules are
			// returned in input order.
			if (bigmodule == null)
			{
				return currentModule;
			}
			if(bigmodule.Parents.Count > 0)
			{
				sortMODULES.Add(bigmodule);
			}
			
			Debug.Log(bigmodule.ModuleId);
			
			for(int i = 0 ; i < currentModule.Count; i++)
			{
				foreach(var _module in currentModule)
				{
					var _curModule = _module;
					// Matches by ModuleId, taking the first module in list order that the current
					// one names as a parent.
					var parent = bigmodule.Parents.Find(
								delegate(Parent go) {
									return go.parent.ModuleId == _curModule.ModuleId;
							    });
					
					if(parent != null)
					{
						Debug.Log("Research Module Parent := "+parent.parent.ModuleId);
						if(_curModule.Parents.Count > 0)
						{
							sortMODULES.Add(_curModule);
						}
						bigmodule = _curModule;
						// Takes only one step per outer pass, so the walk is bounded by the module
						// count and a cycle cannot loop forever.
						break;
					}
				}
			}
			
			//веременное решение чтобы модели рисовались как надо
			sortMODULES.Reverse();
			return sortMODULES;
		}
		
		/// <summary>
		/// Reports only the first researching module in _AllModule order, and stops there even if
		/// no listener is set.
		/// </summary>
		private void CheckResearchModule()
		{

			foreach(var _module in _AllModule)
			{
				
				if(_module.IsResearchingArmor())
				{
					if(OnInitModuleResearch != null)
					OnInitModuleResearch(_module);
	
					break;
				}
			}
			
		}
		
		/// <summary>
		/// True makes the chassis slot flash and routes every other slot's clicks to
		/// OnClickActionTutorial; false only stops the flash and leaves those handlers in place.
		/// </summary>
		public void SetFlashModuleTutorial(bool flash)
		{
		    if (flash)
		    {
                _mvResearchArmor[IndexChassis].GetComponent<FlashButtonControll>().SetTutorialActive();
                _mvResearchArmor[IndexChassis].GetComponent<ResearchArmorController>().SetAvailableModel(true);
                for (var i = 0; i < _mvResearchArmor.Count; i++)
                {
                    if (i == IndexChassis) continue;
                    _mvResearchArmor[i].OnClickAction = OnClickActionTutorial;
				}
		    }
		    else
		    {
                _mvResearchArmor[IndexChassis].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
		}
		
		/// <summary>
		/// Returns quietly when the dialog or its current research button is missing.
		/// </summary>
		public void SetFlashButton(bool flash)
		{
			if(_DialogInfoController == null || _DialogInfoController.CurentButtonResearchController == null)
			return;
			
			if(flash)
			{
				_DialogInfoController.CurentButtonResearchController.GetComponent<FlashButtonControll>().SetTutorialActive();
			}
			else
			{
				_DialogInfoController.CurentButtonResearchController.GetComponent<FlashButtonControll>().DisableTutorialActive();
			}
		}
		
		/// <summary>
		/// Tutorial click: the slot only resets to its own stored button state, without opening its
		/// info or changing SaveClick.
		/// </summary>
		void OnClickActionTutorial(GameObject obj)
		{
			ResearchArmorController go = obj.GetComponent<ResearchArmorController>();
			
			go.SetStateButton(go._ButtonState);
		}
		
	}
}
