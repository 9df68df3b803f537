/*
 * Drives an arena matchmaking window: Init builds the game-mode buttons, one warbot slot and five
 * impact slots, and hooks the accept and cancel buttons to a PvPManager found on
 * Context.ServiceGO. The player picks one mode, fills slots through DialogWarBotNew and
 * DialogImpactNew, and OnAcceptButton packs the selection into a NewPvPDTO for SearchPVP. When the
 * manager reports a saved search, OnUpdateArenaWindow rebuilds the selection from that DTO and
 * shows the cancel controls instead of accept. Slot lists are index-aligned with their plus
 * buttons, and each slot GameObject is named by its index so delete callbacks can find it.
 * AddNewWarbotsInfo and AddNewWarehouseItem must supply data before the dialogs can open.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;
using System.Linq;
using NewSoundManager;
using HalfMode;

public class ArenaController : MonoBehaviour
{
	private const int MaxCountWarbots = 1;

	private const int MaxCountImpacts = 5;

	public GameObject BaseToPatyCount;

	public WBPanel WbPanel;

	public GameObject BaseToWarbotsButton;

	public GameObject BaseToImpactsButton;

	public PrefabCountPaty PrefabCountPaty;

	public PrefabTypeGame PrefabTypeGame;

	public GameObject PrefabButtonWarbot;

	public GameObject PrefabButtonImpact;

	public GameObject PrefabWarbotSlot;

	public GameObject PrefabImpactSlot;

	public GameObject AcceptButton;

	public GameObject cancelObject;

	public GameObject CancelButton;

	public GameObject LabelArenaText;

	/// <summary>
	/// Parallel to TypeSort: entry i is the localization suffix for mode i, and its index also
	/// serves as the mode number passed to PrefabTypeGame.Init and SetText.
	/// </summary>
	public static string[] TypeGame = new string[] {
		"Duel",
		"Free_For_All3х3",
		"Free_For_All4х4",
		"Free_For_All5х5",
		"MOBA",
		"Free_For_All2x2"
	};

	/// <summary>
	/// Sort rank for each TypeGame entry. Ranks below MAX_AVAIBLE_PVP_BATTLE (3) are enabled, so
	/// Duel (0), Free_For_All2x2 (1) and Free_For_All4х4 (2) are playable.
	/// </summary>
	public static int[] TypeSort = new int[] { 0, 3, 2, 4, 5, 1 };

	/// <summary>
	/// Selected mode buttons. OnClickTypeGame keeps at most one entry here.
	/// </summary>
	private List<GameObject> mvSelectPrefabTypeGame;

	private List<GameObject> mvPlusWarbotsButton;

	private List<GameObject> mvPlusImpactsButton;

	/// <summary>
	/// One entry per warbot plus button. A null entry means the slot is empty, and
	/// CheckAcceptButton needs at least one non-null entry.
	/// </summary>
	private List<PreparationMissionSlotNew> mvPreparationMissionSlot;

	/// <summary>
	/// One entry per impact plus button, with null meaning empty. OnAcceptButton skips null
	/// entries.
	/// </summary>
	private List<HalfModuleInfo> mvImpact;

	private List<Warbot> mvWarbots;

	private List<WarbotInfo> mvWarbotsInfo;

	private List<WarehouseItem> mvWarehouseItem;

	private List<GameObject> mvTypeGame;

	private int MAX_AVAIBLE_PVP_BATTLE = 3;//Доступно Wb для pvp

	public DialogWarBotNew DialogWarBotNew;

	public DialogImpactNew DialogImpactNew;

#region WARBOTS and IMPACT

	private void OnDestroy(){
		Destroy();
	}

	/// <summary>
	/// Removes both PvPManager callbacks so the manager holds no delegates into a destroyed window.
	/// </summary>
	private void Destroy(){
		if(Context.ServiceGO != null && Context.ServiceGO.GetComponent<PvPManager>() != null){
			Context.ServiceGO.GetComponent<PvPManager>().OnRejectFindBattleDone = null;
			Context.ServiceGO.GetComponent<PvPManager>().OnUpdateArenaWindow = null;
		}
	}

	/// <summary>
	/// Subscribes only the reject callback. OnUpdateArenaWindow is attached later, in Init.
	/// </summary>
	private void Start () {
		if(Context.ServiceGO != null && Context.ServiceGO.GetComponent<PvPManager>() != null){
			Context.ServiceGO.GetComponent<PvPManager>().OnRejectFindBattleDone = OnCancelPvP;
		}
	}

	private void Update () {

	}

	private void OnCancelPvP(){
		AcceptButton.SetActive(true);
		cancelObject.SetActive(false);
	}

	/// <summary>
	/// Replaces the stored list with a copy. DialogImpactNew reads this list when an impact button
	/// is clicked, so it must be called before then.
	/// </summary>
	public void AddNewWarehouseItem(List<WarehouseItem> warehouseItems){
		mvWarehouseItem = new List<WarehouseItem>();
		mvWarehouseItem.AddRange(warehouseItems);
	}

	/// <summary>
	/// Replaces both lists, then replays the manager's saved DTO so a running search can rebuild
	/// its warbot slot. This needs Context.ServiceGO to be non-null.
	/// </summary>
	public void AddNewWarbotsInfo(List<Warbot> _warbots, List<WarbotInfo> _warbotsInfo){
		mvWarbots = new List<Warbot>();
		mvWarbotsInfo = new List<WarbotInfo>();
		mvWarbots.AddRange(_warbots);
		mvWarbotsInfo.AddRange(_warbotsInfo);
		Debug.Log("add new warbots");

		OnUpdateArenaWindow(Context.ServiceGO.GetComponent<PvPManager>().SaveNewPvPDTO);
	}

	public void Init(){
		#region Active Groop PvP

		WbPanel.Init();
		mvPlusImpactsButton = new List<GameObject>();
		mvPlusWarbotsButton = new List<GameObject>();
		mvTypeGame = new List<GameObject>();
		mvWarbots = new List<Warbot>();
		mvWarbotsInfo = new List<WarbotInfo>();

		LabelArenaText.GetComponent<UILabel>().text = Localization.Localize("ARENA_LABEL_TEXT_SELECT");

		GameObject go;
		// Each mode button starts disabled and is enabled only when its rank is below 3. Every
		// button still gets the click handler.
		for(int i = 0; i < TypeGame.Length; i++){
			go = NGUITools.AddChild(WbPanel.gameObject, (PrefabTypeGame).gameObject);
			go.GetComponent<PrefabTypeGame>().Init(i, TypeSort[i], "ARENA_"+TypeGame[i]);
			go.GetComponent<PrefabTypeGame>().SetActive(false);
			if(TypeSort[i] < MAX_AVAIBLE_PVP_BATTLE){
				go.GetComponent<PrefabTypeGame>().SetActive(true);
			}
			UIEventListener.Get(go).onClick = OnClickTypeGame;
			mvTypeGame.Add(go);
		}

		// After sorting, buttons appear in ascending SortId order rather than in TypeGame order.
		mvTypeGame.Sort((t1, t2) => {return t1.GetComponent<PrefabTypeGame>().SortId.CompareTo(t2.GetComponent<PrefabTypeGame>().SortId);});

		int i1 = 0;
		foreach(var g in mvTypeGame){
			i1 += 1;
			// The fourth and fifth buttons after sorting are not passed to WbPanel.AddChild,
			// although NGUITools.AddChild has already parented them under the panel.
			if(i1 == 4 | i1 == 5){

			}else{
				WbPanel.AddChild(g);
			}
		}

		// Buttons are named "0", "1", … so OnDeleteWarBot and OnDeleteImpact can turn a slot name
		// back into an index. Impact buttons sit at x = 110, 275, 440, 605, 770.
		for(int i = 0; i < MaxCountWarbots; i++){
			go = NGUITools.AddChild(this.BaseToWarbotsButton, this.PrefabButtonWarbot);
			go.transform.localPosition = new Vector3(150+i*175,-150,0);
			go.transform.localScale = new Vector3(1.5f,1.5f,1f);
			go.name = string.Empty + i;
			UIEventListener.Get(go).onClick = OnClickWarBotButton;
			mvPlusWarbotsButton.Add(go);
		}
		for(int i = 0; i < MaxCountImpacts; i++){
			go = NGUITools.AddChild(this.BaseToImpactsButton, this.PrefabButtonImpact);
			go.transform.localPosition = new Vector3(110+i*165,-140,0);
			go.transform.localScale = new Vector3(1.3f,1.3f,1f);
			go.name = string.Empty + i;
			UIEventListener.Get(go).onClick = OnClickImpact;
			mvPlusImpactsButton.Add(go);
		}

		mvSelectPrefabTypeGame = new List<GameObject>();
		mvPreparationMissionSlot = new List<PreparationMissionSlotNew>();
		mvImpact = new List<HalfModuleInfo>();
		// The lists are prefilled with nulls so CreateWarBot and AcceptImpact can assign by index
		// without growing them.
		for(int i = 0; i < MaxCountWarbots; i++){
			mvPreparationMissionSlot.Add(null);
		}
		for (int i = 0; i < MaxCountImpacts; i++){
			mvImpact.Add(null);
		}
		#endregion PaintParty

		UIEventListener.Get(AcceptButton).onClick = OnAcceptButton;
		UIEventListener.Get(CancelButton).onClick = OnCancelButton;

		CheckAcceptButton();
		if(Context.ServiceGO != null){
			Context.ServiceGO.GetComponent<PvPManager>().OnUpdateArenaWindow = OnUpdateArenaWindow;
		}
	}

	/// <summary>
	/// CancelPVP is sent only when the saved DTO holds bots. The buttons are reset in every case.
	/// </summary>
	private void OnCancelButton(GameObject go){
		if(Context.ServiceGO.GetComponent<PvPManager>().SaveNewPvPDTO != null &&
			Context.ServiceGO.GetComponent<PvPManager>().SaveNewPvPDTO.BotsToPlay.Count > 0){
			Context.ServiceGO.GetComponent<PvPManager>().CancelPVP();
		}
		AcceptButton.SetActive(true);
		cancelObject.SetActive(false);
	}

	/// <summary>
	/// A null DTO or one with no bots means no search is running, so the accept button returns.
	/// Otherwise the mode and warbot choices are restored from the DTO.
	/// </summary>
	private void OnUpdateArenaWindow(NewPvPDTO newPvPdto){
		if(newPvPdto == null){
			AcceptButton.SetActive(true);
			cancelObject.SetActive(false);
			return;
		}

		if(newPvPdto.BotsToPlay.Count <= 0){
			AcceptButton.SetActive(true);
			cancelObject.SetActive(false);
			return;
		}

		// Only empties the selection list. Each saved mode is then replayed through
		// OnClickTypeGame, which keeps one selection, so with several modes the last match wins.
		RemoveAllStats();
		AcceptButton.SetActive(false);
		cancelObject.SetActive(true);

		//MODES
		foreach(var mode in newPvPdto.Modes){
			foreach(var modeGO in mvTypeGame){
				if(modeGO.GetComponent<PrefabTypeGame>().Count == (Int32)mode){
					OnClickTypeGame(modeGO);
				}
			}
		}

		//WARBOTS
		if(mvWarbots.Count <= 0 || mvWarbotsInfo.Count <= 0){
			return;
		}

		for(int i = 0; i < MaxCountWarbots; i++){
			DeleteBot(i);
		}

		//имена работов в дто
		int index = 0;
		// Bots are matched by name in both lists. index advances only when a bot is found, so
		// missing bots leave no gaps.
		foreach(var newpvp_bot in newPvPdto.BotsToPlay){
			WarbotInfo warbotsInfo = null;
			Warbot warbot = null;
			foreach(var w_info in mvWarbotsInfo){
				if(w_info.Name == newpvp_bot.BotName){
					warbotsInfo = w_info;
					break;
				}
			}
			foreach(var tempWarBot in mvWarbots){
				if(tempWarBot.Name == newpvp_bot.BotName){
					warbot = tempWarBot;
					break;
				}
			}
			if(warbot == null || warbotsInfo == null){
				Debug.LogError("NOT FOUND BOT");
			}
			else{
				CreateWarBot(warbot, warbotsInfo, index);
				index += 1;
			}
		}
		CheckAcceptButton();
	}

	/// <summary>
	/// index comes from PrefabTypeGame.Count and selects the TypeGame entry used in the
	/// localization key.
	/// </summary>
	private void SetText(int index){
		LabelArenaText.GetComponent<UILabel>().text = Localization.Localize("ARENA_LABEL_TEXT_"+TypeGame[index]);
	}

	/// <summary>
	/// The inactive look uses the same sprite for normal and pressed, so a disabled button shows no
	/// press feedback.
	/// </summary>
	private void ActiveAcceptButton(bool active){
		const string ACTIVE_NORMAL = "button_red_00";
		const string ACTIVE_PRESS = "button_red_01";
		const string NOT_ACTIVE_NORMAL = "button_main_02";
		const string NOT_ACTIVE_PRESS = "button_main_02";

		string normal_state = NOT_ACTIVE_NORMAL;
		string press_state = NOT_ACTIVE_PRESS;

		if(active == true){
			normal_state = ACTIVE_NORMAL;
			press_state = ACTIVE_PRESS;
		}

		AcceptButton.GetComponent<WBUIImageButton>().normalSprite = normal_state;
		AcceptButton.GetComponent<WBUIImageButton>().pressedSprite = press_state;

		AcceptButton.GetComponent<WBUIImageButton>().target.spriteName = normal_state;
		AcceptButton.GetComponent<WBUIImageButton>().target.MakePixelPerfect();
	}

	/// <summary>
	/// Requires a filled warbot slot and a selected mode. A selected mode ranked 3 or higher
	/// returns false without changing the sprites.
	/// </summary>
	private bool CheckAcceptButton(){
		bool warBotIsActive = mvPreparationMissionSlot.Any(preparationMissionSlot => preparationMissionSlot != null);
		if(!warBotIsActive){
			ActiveAcceptButton(false);
			return false;
		}
		if(mvSelectPrefabTypeGame.Count <= 0){
			ActiveAcceptButton(false);
			return false;
		}

		if(mvSelectPrefabTypeGame.Count > 0){
			if(mvSelectPrefabTypeGame[0].GetComponent<PrefabTypeGame>().SortId >= MAX_AVAIBLE_PVP_BATTLE){
				return false;
			}
		}

		ActiveAcceptButton(true);
		return true;
	}

	/// <summary>
	/// Re-checks the accept conditions so a click on an inactive-looking button does nothing.
	/// </summary>
	private void OnAcceptButton(GameObject go){
		if(CheckAcceptButton() == false){
			return;
		}
		NewPvPDTO sendDTO = new NewPvPDTO();
		sendDTO.BotsToPlay = new List<GlobalBotInfo>();
		// Each filled slot adds its bot name with the current account id as owner.
		foreach(var w in mvPreparationMissionSlot){
			if(w == null){
				continue;
			}
			GlobalBotInfo gbi = new GlobalBotInfo();
			gbi.BotName = w.Warbot.Name;
			gbi.OwnerAccountId = PlayerContext.Account.Id;
			sendDTO.BotsToPlay.Add(gbi);
		}
		sendDTO.Impacts = new List<ImpactInfoDTO>();
		for(int i = 0; i < MaxCountImpacts; i++){
			if(mvImpact[i] == null){
				continue;
			}
			string impactId = mvImpact[i]._module.Id;
			int impactCount = mvImpact[i]._module.Count;
			ImpactInfoDTO impact = new ImpactInfoDTO();
			impact.Amount = impactCount;
			impact.ImpactId = impactId;
			sendDTO.Impacts.Add(impact);
			Debug.Log("IMPACTmpact := " + this.name);
		}

		// Mode numbers come from PrefabTypeGame.Count, cast to PvPBattleMode.
		sendDTO.Modes = new HashSet<PvPBattleMode?>();
		foreach(var type in mvSelectPrefabTypeGame){
			Debug.Log("PvPBattleMode := " + (PvPBattleMode)type.GetComponent<PrefabTypeGame>().Count);
			sendDTO.Modes.Add((PvPBattleMode)type.GetComponent<PrefabTypeGame>().Count);
		}

		SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_42", 0f, 1f);

		if(Context.ServiceGO != null){
			Context.ServiceGO.GetComponent<PvPManager>().SearchPVP(sendDTO, ActionFindBattleDone);
		}
	}

	/// <summary>
	/// Callback from SearchPVP that switches the window into its waiting state.
	/// </summary>
	private void ActionFindBattleDone(){
		cancelObject.SetActive(true);
		AcceptButton.SetActive(false);
	}

	private void OnClickTypeGame(GameObject go){
		// Unity's bool conversion treats a destroyed GameObject as false, so only a live button is
		// toggled.
		if((bool)go){
			//exist
			if(go.GetComponent<PrefabTypeGame>().GetSelect()){
				//active
				go.GetComponent<PrefabTypeGame>().SetSelect(false);
				mvSelectPrefabTypeGame.Remove(go);
				CheckAcceptButton();
				LabelArenaText.GetComponent<UILabel>().text = Localization.Localize("ARENA_LABEL_TEXT_SELECT");
				return;
			}else{
				//deselect
				foreach(var g in mvSelectPrefabTypeGame){
					g.GetComponent<PrefabTypeGame>().SetSelect(false);
				}
				mvSelectPrefabTypeGame.Clear();
				CheckAcceptButton();

				go.GetComponent<PrefabTypeGame>().SetSelect(true);
				int index = go.GetComponent<PrefabTypeGame>().Count;
				SetText(index);
				mvSelectPrefabTypeGame.Add(go);
				CheckAcceptButton();
				return;
			}
		}
		CheckAcceptButton();
	}

	private void RemoveAllStats(){
		mvSelectPrefabTypeGame.Clear();
	}
#endregion

#region WARBOTS
	/// <summary>
	/// Reads names from each filled slot's label rather than from the Warbot objects.
	/// </summary>
	public List<string> GetWarBotName(){
		List<string> names = new List<string>();
		foreach(var x in mvPreparationMissionSlot){
			if(x != null){
				names.Add(x.Name.text);
			}
		}
		return names;
	}

	/// <summary>
	/// Does nothing until AddNewWarbotsInfo has supplied data. The dialog returns its choice
	/// through AcceptWarBot.
	/// </summary>
	public void OnClickWarBotButton(GameObject go){
		if(mvWarbots.Count <= 0 || mvWarbotsInfo.Count <= 0){
			return;
		}
		DialogWarBotNew.Init(mvWarbots, mvWarbotsInfo, 1, AcceptWarBot);
	}

	/// <summary>
	/// The slot's GameObject name holds its index, as set in CreateWarBot. The plus button is shown
	/// again before the slot is cleared.
	/// </summary>
	public void OnDeleteWarBot(DeleteItemFromDelta item){
		GameObject go = item.transform.gameObject;
		Debug.Log(go.name);
		int i = Convert.ToInt32(go.name);
		NGUITools.SetActive(mvPlusWarbotsButton[i], true);
		DeleteBot(i);
	}

	/// <summary>
	/// Clears every slot, then fills slots from 0 in dialog order. With MaxCountWarbots = 1, only
	/// index 0 exists.
	/// </summary>
	public void AcceptWarBot(List<PreparationMissionSlotNew> preparationMissionSlots){
		int index = 0;
		for(index = 0; index < MaxCountWarbots; index++){
			DeleteBot(index);
			NGUITools.SetActive(mvPlusWarbotsButton[index], true);
		}
		index = 0;
		foreach(var x in preparationMissionSlots){
			Warbot warbot = x.Warbot;
			WarbotInfo warbotinfo = x.WarbotInfo;
			CreateWarBot(warbot, warbotinfo, index);
			index += 1;
		}
		CheckAcceptButton();
	}

	/// <summary>
	/// The slot sits 125 left of and 130 above its plus button at z = -100. The plus button is then
	/// hidden so the slot takes its place.
	/// </summary>
	public void CreateWarBot(Warbot warbot, WarbotInfo warbotinfo, int index){
		GameObject go = NGUITools.AddChild(BaseToWarbotsButton, PrefabWarbotSlot);
		PreparationMissionSlotNew preparationMissionSlot = go.GetComponent<PreparationMissionSlotNew>();
		preparationMissionSlot.Init(warbot, true);
		preparationMissionSlot.UpdateInfo(warbotinfo);
		Vector3 backSize = mvPlusWarbotsButton[index].GetComponent<BoxCollider>().size;
		go.transform.localPosition = new Vector3(mvPlusWarbotsButton[index].transform.localPosition.x-125, mvPlusWarbotsButton[index].transform.localPosition.y+130, -100);
		go.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		go.name = index.ToString();
		preparationMissionSlot.OnClickAction = OnClickWarBotButton;
		// Adds a Spin component at 0.2 rotations per second around the y axis.
		preparationMissionSlot.warbotsIcon.AddComponent<Spin>().rotationsPerSecond = new Vector3(0, 0.2f, 0);//вращающийся
		DeleteItemFromDelta warbotDeleter = preparationMissionSlot.transform.gameObject.AddComponent<DeleteItemFromDelta>();
		warbotDeleter.OnDeleteAction = OnDeleteWarBot;
		mvPreparationMissionSlot[index] = preparationMissionSlot;
		NGUITools.SetActive(mvPlusWarbotsButton[index], false);
	}

	/// <summary>
	/// Destroys the slot object if one is present and always clears the entry.
	/// </summary>
	private void DeleteBot(int index){
		if((mvPreparationMissionSlot.Count > index) && (mvPreparationMissionSlot[index] != null)){
			Destroy(mvPreparationMissionSlot[index].gameObject);
		}
		mvPreparationMissionSlot[index] = null;
	}
#endregion

#region IMPACTS
	/// <summary>
	/// Passed to DialogImpactNew.SetModuleSelected so the dialog opens with the current impacts
	/// marked.
	/// </summary>
	public List<WarehouseItem> GetImpactsName(){
		List<WarehouseItem> impacts = new List<WarehouseItem>();
		foreach(var x in mvImpact){
			if(x != null){
				impacts.Add(x._module);
			}
		}
		return impacts;
	}

	public void OnClickImpactsButton(GameObject go){
		DialogImpactNew.InitInformation(mvWarehouseItem, AcceptImpact, true, true);
		DialogImpactNew.SetModuleSelected(GetImpactsName());
	}

	public void OnClickImpact(GameObject go){
		OnClickImpactsButton(go);
	}

	/// <summary>
	/// Same clear-then-refill pattern as AcceptWarBot, with up to five items placed at indices 0 to
	/// 4.
	/// </summary>
	private void AcceptImpact(List<WarehouseItem> Items){
		int index = 0;
		for(index = 0; index < MaxCountImpacts; index++){
			DeleteImpact(index);
			mvPlusImpactsButton[index].SetActive(true);
		}

		index = 0;
		foreach(var x in Items){
			WarehouseItem _impct = x;
			AcceptImpact(_impct, index);
			NGUITools.SetActive(mvPlusImpactsButton[index], false);
			index += 1;
		}
	}
	/// <summary>
	/// The slot copies its plus button's position, scale and name. That name is the index
	/// OnDeleteImpact parses later.
	/// </summary>
	public void AcceptImpact(WarehouseItem warehouseItem, int index){
		GameObject go = NGUITools.AddChild(BaseToImpactsButton, PrefabImpactSlot);
		HalfModuleInfo impact = go.GetComponent<HalfModuleInfo>();
		impact.Init(warehouseItem, true);
		go.transform.localPosition = mvPlusImpactsButton[index].transform.localPosition;
		go.transform.localScale = mvPlusImpactsButton[index].transform.localScale;
		go.name = mvPlusImpactsButton[index].name;

		impact.Base.gameObject.SetActive(false);

		impact.Image.depth = 22;
		impact.Image.transform.localPosition = new Vector3(impact.Image.transform.localPosition.x, impact.Image.transform.localPosition.y, 0);
		impact.Image.transform.localScale = new Vector3(120, 115, 0);
		impact.Title.transform.localScale = new Vector3(23, 23, 1);
		impact.Title.transform.localPosition = new Vector3(0,68,0);

		impact.OnClickAction = OnClickImpact;
		DeleteItemFromDelta impactDeleter = impact.transform.gameObject.AddComponent<DeleteItemFromDelta>();
		// Sets the deleter's length to 80 for impact slots. The warbot deleter keeps its default.
		impactDeleter.length = 80.0f;
		impactDeleter.OnDeleteAction = OnDeleteImpact;

		mvImpact[index] = impact;
	}

	public void OnDeleteImpact(DeleteItemFromDelta item){
		GameObject go = item.transform.gameObject;
		Debug.Log(go.name);
		int i = Convert.ToInt32(go.name);
		NGUITools.SetActive(mvPlusImpactsButton[i], true);
		DeleteImpact(i);
	}

	/// <summary>
	/// Unlike DeleteBot, the entry is cleared only when a slot object existed.
	/// </summary>
	private void DeleteImpact(int index){
		if((mvImpact.Count > index) && (mvImpact[index] != null)){
			Destroy(mvImpact[index].gameObject);
			mvImpact[index] = null;
		}
	}
#endregion
}
#region class InviteToParty
/// <summary>
/// Plain data holder for a party invitation: group id, type, mode, start time and timeout as longs,
/// plus an IsInit flag.
/// </summary>
public class InviteToParty{
	public long GroupId;
	public long Type;
	public long Mode;
	public long TimeStarted;
	public long TimeOut;
	public bool IsInit;
}
#endregion
