/*
 * Runs the research screen: it loads module lists from the game connection's research service,
 * builds the armor (warbot) panel and weapon tree from them, and sends start and pause requests
 * for module grades. A start request is sent first, and the module is held in
 * InSaveModuleToRespondeServer until the success or error callback; while it is held, further
 * starts are ignored. The controller tracks one current armor module and one current weapon
 * module. Update checks their remaining time and, when it goes negative, marks the module ready,
 * clears it and reloads everything. In tutorial mode it drives flashing hints and locks the folder
 * tabs.
 */
using Net.Galreto.Warbots.Research;
using UnityEngine;
using System.Collections;
using Net.Galreto.Warbots;
using System.Collections.Generic;
using System;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Service;

public class ResearchController : MonoBehaviour
{
	/// <summary>
	/// ButtonArmor and ButtonWeapon are compared by reference with the clicked object in
	/// OnClickFolderButton to choose which panel is shown.
	/// </summary>
	public GameObject ButtonArmor;
	public GameObject ButtonWeapon;
	/// <summary>
	/// Start wires each tab to OnClickFolderButton and selects element 0, so the list must not be
	/// empty.
	/// </summary>
	public List<WBUIImageButton> mvFolderButton;
	public DialogInfoController _DialogInfoController;
	public ResearchWarningDialog _ResearchWarningDialog;
	/// <summary>
	/// Module whose start request is still waiting for a server reply. While it is non-null,
	/// OnClickStartResearch returns at once; either start callback clears it.
	/// </summary>
	private ResearchInfoModule InSaveModuleToRespondeServer;
	/// <summary>
	/// When this is non-null, a new armor start opens the warning dialog instead of sending a
	/// request. It is set by the warbot init callback or by OnStartResearchArmor.
	/// </summary>
	private ResearchInfoModule CurrentResearchModuleArmor;
	private ResearchInfoModule CurrentResearchModuleWeapon;
	/// <summary>
	/// Weapon grade used by OnStartResearchWeapon and Update to find the InfoGrade. It is set by
	/// the weapon tree callback or by OnClickStartResearch just before the request is sent.
	/// </summary>
	private GradeEnum gradeEnum;
	private Connection _connection;
	private ResearchService _researchService;
	private OtherService _otherService;

	/// <summary>
	/// Makes OnAllLoading fetch module descriptions only on the first load; later loads go straight
	/// to InitDataResearch.
	/// </summary>
	private bool _isFirstLoadingResources = true;

	public ResearchWarbot _ResearchWarbot;

	public ResearchWeaponTree _ResearchWeaponTree;
	private List<ResearchInfoModule> _ResearchScaners;
	private List<ResearchInfoModule> _ResearchBodys;
	private List<ResearchInfoModule> _ResearchHands;
	private List<ResearchInfoModule> _ResearchChasis;
	private List<ResearchInfoModule> _ResearchWeapons;
	private List<ResearchModuleInformation> _moduleInformations;
	private TotalResearchInfoDTO TotalResearchInfoDto;

	/// <summary>
	/// Module id and grade of the last completion Update handled, so the same finished research is
	/// not processed twice across frames.
	/// </summary>
	private string ResearchedModuleInfoName = string.Empty;
	private GradeEnum? ResearchedGradeEnum = null;
	
	private void OnDestroy()
	{
		if (_researchService != null)
		{
			// The research service is cleared before its reference is dropped.
			_researchService.Clear();
			_researchService = null;
		}
		if (_otherService != null)
		{
			_otherService = null;
		}
		
		_connection = null;
	}

	private void Start()
	{
		// In the tutorial, InitTutorialKey is deferred through the Wait coroutine. The tutorial
		// controller is handed OnActionInitTutorialKey to call.
		if(Context.IsActiveTutorial)
		{
			StartCoroutine(Wait(0f));
			Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
		}
		_connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
		// If the connection is not logged in, nothing below runs: no services, dialog callbacks,
		// tabs or panels are set up.
		if (!_connection.IsLogined)
		{
			return;
		}

		_researchService = _connection.ResearchService;
		_otherService = _connection.OtherService;
		
		// Loading is callback driven, so the module lists are filled later and not by the time
		// this returns.
		UpdateAllInformation();
	
		_DialogInfoController.OnClickPauseResearch = OnClickPauseResearch;
		_DialogInfoController.OnClickStartResearch = OnClickStartResearch;
		_ResearchWarningDialog.OnExitButton = OnExitButton;

		foreach (WBUIImageButton item in mvFolderButton)
		{
			UIEventListener.Get(item.gameObject).onClick = OnClickFolderButton;
		}

		_ResearchWarbot.Init();
		_ResearchWarbot.OnInitModuleResearch = OnInitModuleResearchWarbot;

		_ResearchWeaponTree.Init();
		_ResearchWeaponTree.OnInitModuleResearch = OnInitModuleResearchWeapon;

		// Selecting the first tab sets the initial tab sprites and panel visibility.
		OnClickFolderButton(mvFolderButton[0].gameObject);

		// In the tutorial, click handlers are removed after the initial selection, so the tabs can
		// no longer be switched.
		if (Context.IsActiveTutorial)
		{
			foreach (WBUIImageButton item in mvFolderButton)
			{
				UIEventListener.Get(item.gameObject).onClick = null;
			}
		}
	}

	protected void OnInitModuleResearchWeapon(ResearchInfoModule researchInfoModule, GradeEnum grade)
	{
		gradeEnum = grade;
		CurrentResearchModuleWeapon = researchInfoModule;
	}

	private void OnInitModuleResearchWarbot(ResearchInfoModule researchInfoModule)
	{
		CurrentResearchModuleArmor = researchInfoModule;
	}

	/// <summary>
	/// The warning dialog calls this when research is switched. Unless isExit is set, it pauses the
	/// running module and then starts the chosen one. Pausing sets the matching current module to
	/// null, so the following start call sends a request instead of reopening the dialog. The armor
	/// path passes null grades because armor resolves its grade through GetParentArmor.
	/// </summary>
	private void OnExitButton(bool isExit, ResearchInfoModule researchInfoModule, ResearchInfoModule infoModule, InfoGrade infoGrade)
	{
		if (!isExit && _ResearchWarningDialog.IsArmor)
		{
			OnClickPauseResearch(_ResearchWarningDialog.IsArmor, CurrentResearchModuleArmor, null);
			OnClickStartResearch(_ResearchWarningDialog.IsArmor, infoModule, null);
		}
		else if (!isExit && !_ResearchWarningDialog.IsArmor)
		{
			OnClickPauseResearch(_ResearchWarningDialog.IsArmor, researchInfoModule, researchInfoModule.GetResearchingGrade());
			OnClickStartResearch(_ResearchWarningDialog.IsArmor, infoModule, infoGrade);
		}
	}

	private void OnClickStartResearch(bool isArmor, ResearchInfoModule researchInfoModule, InfoGrade researchInfoGrade)
	{
		// A second click during an unanswered start request is dropped.
		if (InSaveModuleToRespondeServer != null)
		{
			return;
		}
		
		if (isArmor)
		{
			if (CurrentResearchModuleArmor != null)
			{
				_ResearchWarningDialog.InitArmor(isArmor, CurrentResearchModuleArmor, researchInfoModule, researchInfoGrade);
			}
			else
			{
				// Armor research is requested for the parent module and grade from GetParentArmor,
				// not for the clicked module's own id.
				Parent parentArmor = researchInfoModule.GetParentArmor();				
				_researchService.StartResearchModule(parentArmor.parent.ModuleId, (byte) parentArmor.gradeEnum, OnStartResearchArmor, OnStartResearchArmorError);
				InSaveModuleToRespondeServer = researchInfoModule;
			}
		}
		else
		{
			if (CurrentResearchModuleWeapon != null)
			{
				_ResearchWarningDialog.InitWeapon(isArmor, CurrentResearchModuleWeapon, researchInfoModule, researchInfoGrade);
			}
			else
			{
				// The grade is stored before sending because OnStartResearchWeapon reads it from
				// gradeEnum instead of from the request.
				gradeEnum = researchInfoGrade.grade.Id.Value;				
				_researchService.StartResearchModule(researchInfoModule.ModuleId, (byte) gradeEnum, OnStartResearchWeapon, OnStartResearchWeaponError);
				InSaveModuleToRespondeServer = researchInfoModule;
			}
		}
	}

	/// <summary>
	/// Local state is changed right away, without waiting for the pause reply. Processed time adds
	/// the elapsed time since the start timestamp; for example, start 1000, now 1300 and processed
	/// 200 give 500. Setting the timestamp to -1 marks the grade as not running.
	/// </summary>
	private void OnClickPauseResearch(bool isArmor, ResearchInfoModule researchInfoModule, InfoGrade researchInfoGrade)
	{
		if (isArmor)
		{
			var parentArmor = researchInfoModule.GetParentArmor();
			parentArmor.parent.GetInfoGrade(parentArmor.gradeEnum).gradeState = GradeState.AVAILABLE;
			_ResearchWarbot.UpdateInformationModule(researchInfoModule);
			_researchService.PauseResearchModule(parentArmor.parent.ModuleId, (byte) parentArmor.gradeEnum, OnPauseResearch, OnPauseResearchError);
			
			parentArmor.parent.GetInfoGrade(parentArmor.gradeEnum).ResearchProcessedTime += (
				DateTimeExt.ToUnixTime(DateTime.UtcNow) - parentArmor.parent.GetInfoGrade(parentArmor.gradeEnum).ResearchStartTimestamp);
			
			parentArmor.parent.GetInfoGrade(parentArmor.gradeEnum).ResearchStartTimestamp = -1;

			CurrentResearchModuleArmor = null;
		}
		else
		{
			// When there is no grade, the method only logs; nothing is sent and
			// CurrentResearchModuleWeapon stays set.
			if (researchInfoGrade == null)
			{
				Debug.Log("grade is NULL");
				return;
			}
			
			_researchService.PauseResearchModule(researchInfoModule.ModuleId, (byte) researchInfoGrade.grade.Id.Value, OnPauseResearch, OnPauseResearchError);
			researchInfoGrade.gradeState = GradeState.AVAILABLE;
			
			researchInfoGrade.ResearchProcessedTime += (DateTimeExt.ToUnixTime(DateTime.UtcNow) - researchInfoGrade.ResearchStartTimestamp);
			
			researchInfoGrade.ResearchStartTimestamp = -1;
			CurrentResearchModuleWeapon = null;
			

			_ResearchWeaponTree.UpdateInformationButton(GradeState.AVAILABLE);
		}
	}
	
	public void ShowErrorMessage(string msg)
	{
		Debug.Log(("msg := " + msg));
		// Two resource codes open the resource message. Any other code becomes a localization key:
		// msg "abc" looks up "research_error_message_abc".
		if (msg == "not_enough_ore")
		{
			GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.ORE);
			return;
		}

		if (msg == "not_enough_gas")
		{
			GameMessageResourcesController.Show(GameMessageResourcesController.ResourcesEnum.ENERGY);
			return;
		}

		string text = Localization.Localize("research_error_message_" + msg);						
		HelpBox.Show(text, MsgBoxButtons.OK, null);
	}

	private void OnPauseResearchError(string msg)
	{
		Debug.Log("ПРИЕХАЛИ ПАУЗА");
		// Only the message is shown; the local pause changes made by OnClickPauseResearch stay in
		// place.
		ShowErrorMessage(msg);
	}

	private void OnPauseResearch()
	{
		Debug.Log("ПОЕХАЛИ ПАУЗА");
		NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO,"BUTTON_SOUND_ID_14");
	}

	private void OnStartResearchArmorError(string msg)
	{
		Debug.Log("ПРИЕХАЛИ");

		// Clearing the pending module lets the player try another start.
		InSaveModuleToRespondeServer = null;
		ShowErrorMessage(msg);
	}

	private void OnStartResearchArmor()
	{
		Debug.Log("Поехали");
		// The pending module becomes current. Its parent grade is marked RESEARCHING and stamped
		// with the current Unix time, which starts the countdown that Update polls.
		CurrentResearchModuleArmor = InSaveModuleToRespondeServer;

		InSaveModuleToRespondeServer = null;

		CurrentResearchModuleArmor.GetParentArmor().parent.GetInfoGrade(CurrentResearchModuleArmor.GetParentArmor().gradeEnum).gradeState = GradeState.RESEARCHING;
		CurrentResearchModuleArmor.GetParentArmor().parent.GetInfoGrade(CurrentResearchModuleArmor.GetParentArmor().gradeEnum).ResearchStartTimestamp = DateTimeExt.ToUnixTime(DateTime.UtcNow);

		_ResearchWarbot.UpdateInformationButton(GradeState.RESEARCHING);

		NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO,"BUTTON_SOUND_ID_14");

		MainPlayerStatsController.UpdateStats();

		if (Context.IsActiveTutorial)
		{
			// The first research tutorial step advances only after a successful start, and then
			// the tutorial key is initialised again.
			if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_START_RESEARCH)
			{
				Context.CurrentTutorial = TutorialController.eTutorial.RESEARCH_1_MESSAGE_NIRA_1;
				StartCoroutine(Wait(0f));
			}
		}
	}

	private void OnStartResearchWeaponError(string msg)
	{
		Debug.Log("Приехали оружие");

		InSaveModuleToRespondeServer = null;
		ShowErrorMessage(msg);
	}

	private void OnStartResearchWeapon()
	{
		Debug.Log("Поехали оружие");
		CurrentResearchModuleWeapon = InSaveModuleToRespondeServer;

		InSaveModuleToRespondeServer = null;

		// Uses the gradeEnum stored by OnClickStartResearch or by the weapon tree callback.
		CurrentResearchModuleWeapon.GetInfoGrade(gradeEnum).gradeState = GradeState.RESEARCHING;
		CurrentResearchModuleWeapon.GetInfoGrade(gradeEnum).ResearchStartTimestamp = DateTimeExt.ToUnixTime(DateTime.UtcNow);

		_ResearchWeaponTree.UpdateInformationButton(GradeState.RESEARCHING);

		NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO,"BUTTON_SOUND_ID_14");

		MainPlayerStatsController.UpdateStats();
	}

	/// <summary>
	/// Needs all five module lists and TotalResearchInfoDto to be filled. The warbot re-initialises
	/// its currently selected tier so the new data is shown.
	/// </summary>
	private void InitDataResearch()
	{
		_ResearchWarbot.UpdateInformation(_ResearchScaners, _ResearchBodys, _ResearchHands, _ResearchChasis, TotalResearchInfoDto);
		_ResearchWarbot.InitTier(_ResearchWarbot.CurentSelectTier);
		_ResearchWeaponTree.UpdateInformation(_ResearchWeapons);
	}

	private void OnClickFolderButton(GameObject button)
	{
		
		foreach (WBUIImageButton item in mvFolderButton)
		{
			// The clicked tab gets the "_01" sprite and every other tab gets "_00". A button that
			// is neither armor nor weapon changes only sprites.
			item.normalSprite = (button == item.gameObject) ? "body_name2_01" : "body_name2_00";
			item.target.spriteName = item.normalSprite;
		}

		if (button == ButtonArmor)
		{
			NGUITools.SetActiveSelf(_ResearchWarbot.gameObject, true);
			_ResearchWeaponTree.Hide(true);
		}
		else if (button == ButtonWeapon)
		{
			_ResearchWeaponTree.Hide(false);
			NGUITools.SetActiveSelf(_ResearchWarbot.gameObject, false);
		}
	}

	public void Update()
	{
		if (CurrentResearchModuleArmor != null)
		{
			Parent parentArmor = CurrentResearchModuleArmor.GetParentArmor();
			InfoGrade grade = parentArmor == null ? null : parentArmor.parent.GetInfoGrade(parentArmor.gradeEnum);
			if (grade == null || grade.gradeState != GradeState.RESEARCHING)
			{
				return;
			}
			
			// A negative remaining time means the research has finished on the client clock.
			long timeReseacrch = grade.GetLastTimeResearch();
			if (timeReseacrch < 0)
			{
				if (ResearchedModuleInfoName == CurrentResearchModuleArmor.ModuleResearchInfoDto.ModuleId && ResearchedGradeEnum == grade.grade.Id)
				{
					return;
				}
				
				ResearchedModuleInfoName = CurrentResearchModuleArmor.ModuleResearchInfoDto.ModuleId;
				ResearchedGradeEnum = grade.grade.Id;

				// The module is marked ready for production and its view is refreshed. The current
				// reference is cleared before the reload so it is not checked again.
				CurrentResearchModuleArmor.ModuleResearchInfoDto.ProductionReady = true;
				_ResearchWarbot.UpdateInformationModule(CurrentResearchModuleArmor);
				CurrentResearchModuleArmor = null;
				UpdateAllInformation();
			}
		}

		if (CurrentResearchModuleWeapon != null)
		{
			var grade = CurrentResearchModuleWeapon.GetInfoGrade(gradeEnum);
			if (grade == null || grade.gradeState != GradeState.RESEARCHING)
			{
				return;
			}

			long timeReseacrch = grade.GetLastTimeResearch();
			// Same completion handling as the armor branch, applied to the weapon grade selected
			// by gradeEnum.
			if (timeReseacrch < 0)
			{
				if (ResearchedModuleInfoName == CurrentResearchModuleWeapon.ModuleResearchInfoDto.ModuleId && ResearchedGradeEnum ==
						grade.grade.Id)
				{
					return;
				}

				ResearchedModuleInfoName = CurrentResearchModuleWeapon.ModuleResearchInfoDto.ModuleId;
				ResearchedGradeEnum = grade.grade.Id;
				
				CurrentResearchModuleWeapon.ModuleResearchInfoDto.ProductionReady = true;
				_ResearchWeaponTree.UpdateInformationModule(CurrentResearchModuleWeapon);
				CurrentResearchModuleWeapon = null;
				UpdateAllInformation();
			}
		}
	}
	
	public void UpdateAllInformation()
	{	
		// Five list callbacks each replace their own list, OnGetTotalResearchInfo stores the
		// totals, and OnAllLoading, passed last, builds the views from those fields.
		_researchService.UpdateModuleInformation();
		_researchService.GetALlModule(GetAllGuns, GetAllHands, GetAllChasis, GetAllScanners, GetAllBodies,
			OnGetTotalResearchInfo, OnAllLoading);
	}

	void OnAllLoading()
	{
		// The first load also fetches module descriptions, and InitDataResearch runs from that
		// reply instead of from here.
		if (_isFirstLoadingResources)
		{
			_otherService.GetAllModulesInfo(OnGetAllModulesInformation);
		}
		else
		{
			InitDataResearch();
		}
	}

	private void OnGetTotalResearchInfo(TotalResearchInfoDTO totalResearchInfoDto)
	{
		TotalResearchInfoDto = totalResearchInfoDto;
		// Reads tier 0 only, so TiersInfo must not be empty. A missing GradesToOpenNextTier counts
		// as 0; both values are only logged.
		int toOpenTire1 = totalResearchInfoDto.TiersInfo[0].GradesToOpenNextTier.HasValue
			? totalResearchInfoDto.TiersInfo[0].GradesToOpenNextTier.Value
			: 0;
		
		int gradesTotalTire1 = totalResearchInfoDto.TiersInfo[0].ResearchedGrades;

		Debug.Log("to open : " + toOpenTire1 + " open " + gradesTotalTire1);
	}

	protected void OnGetAllModulesInformation(List<ResearchModuleInformation> moduleInformations)
	{
		Debug.Log("ЗАГРУЗИЛИ ОПИСАНИЕ");
		// The entries are copied into a new list, which the description dialog is given before the
		// views are built.
		_moduleInformations = new List<ResearchModuleInformation>();
		_moduleInformations.AddRange(moduleInformations);
		_DialogInfoController.InitInforamation(_moduleInformations);
		// Clearing the flag makes later reloads skip the description request.
		_isFirstLoadingResources = false;
		InitDataResearch();
	}
	
	public void GetAllHands(List<ModuleInfoDTO> moduleResearchInfoDtos)
	{
		// Each load discards the old list and wraps every DTO in a freshly initialised
		// ResearchInfoModule; empty input gives an empty list.
		_ResearchHands = new List<ResearchInfoModule>();
		foreach (ModuleInfoDTO moduleResearchInfo in moduleResearchInfoDtos)
		{
			ResearchInfoModule module = new ResearchInfoModule();
			
			module.Init(moduleResearchInfo);
			_ResearchHands.Add(module);
		}
	}

	public void GetAllBodies(List<ModuleInfoDTO> moduleResearchInfoDtos)
	{
		// Same rebuild as GetAllHands, for bodies.
		_ResearchBodys = new List<ResearchInfoModule>();
		foreach (ModuleInfoDTO moduleResearchInfo in moduleResearchInfoDtos)
		{
			ResearchInfoModule module = new ResearchInfoModule();
			
			module.Init(moduleResearchInfo);
			_ResearchBodys.Add(module);
		}
	}

	public void GetAllChasis(List<ModuleInfoDTO> moduleResearchInfoDtos)
	{
		// Same rebuild as GetAllHands, for chassis.
		_ResearchChasis = new List<ResearchInfoModule>();
		foreach (ModuleInfoDTO moduleResearchInfo in moduleResearchInfoDtos)
		{
			ResearchInfoModule module = new ResearchInfoModule();
			
			module.Init(moduleResearchInfo);
			_ResearchChasis.Add(module);
		}
	}

	public void GetAllScanners(List<ModuleInfoDTO> moduleResearchInfoDtos)
	{
		// Same rebuild as GetAllHands, for scanners.
		_ResearchScaners = new List<ResearchInfoModule>();
		foreach (ModuleInfoDTO moduleResearchInfo in moduleResearchInfoDtos)
		{
			ResearchInfoModule module = new ResearchInfoModule();
			
			module.Init(moduleResearchInfo);
			_ResearchScaners.Add(module);
		}
	}

	public void GetAllGuns(List<ModuleInfoDTO> moduleResearchInfoDtos)
	{
		// Same rebuild as GetAllHands, for weapons, which go to the weapon tree instead of the
		// warbot panel.
		_ResearchWeapons = new List<ResearchInfoModule>();
		foreach (ModuleInfoDTO moduleResearchInfo in moduleResearchInfoDtos)
		{
			ResearchInfoModule module = new ResearchInfoModule();
			
			module.Init(moduleResearchInfo);
			_ResearchWeapons.Add(module);
		}
	}

	private void OnActionInitTutorialKey()
	{
		// Each of the three tutorial steps sets its own combination of module and button flashing;
		// any other step leaves flashing as it is.
		if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_START_RESEARCH)
		{
			_ResearchWarbot.SetFlashModuleTutorial(true);
			_ResearchWarbot.SetFlashButton(true);
		}
		else if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_MESSAGE_NIRA_1)
		{
			_ResearchWarbot.SetFlashButton(false);
			_ResearchWarbot.SetFlashModuleTutorial(false);
		}
		else if (Context.CurrentTutorial == TutorialController.eTutorial.RESEARCH_1_SELECT)
		{
			_ResearchWarbot.SetFlashModuleTutorial(true);
			_ResearchWarbot.SetFlashButton(false);
		}
	}

	/// <summary>
	/// The coroutine defers InitTutorialKey by the given delay instead of calling it directly; both
	/// call sites pass zero.
	/// </summary>
	public IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds(time);
		Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
	}
}
