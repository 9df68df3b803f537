/*
 * Runs the mission preparation screen, where the player fills up to five warbot slots and five
 * impact slots and then starts the mission online or offline. Start builds the "plus" buttons and
 * asks the hangar and warehouse services for data. Their callbacks store and sort that data, and
 * when impacts arrive LoadCommands restores the picks saved from the last started mission. The
 * selection dialogs call back into AcceptWarBot and AcceptImpact, which lay slot prefabs over the
 * plus buttons; the slot index is carried in each GameObject's name. CheckAcceptButton gates and
 * restyles the start buttons, and OnClickStartMission builds a NewMissionDTO for the briefing
 * service, whose success callback saves the picks and loads the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;
using System.Linq;
using Net.Galreto.Warbots.Server.Connection;
namespace HalfMode
{
    public class PreparationMissionController : MonoBehaviour
    {
        /// <summary>
        /// Number of warbot plus buttons and slots. Start also uses it to size mvImpact, and it is
        /// passed to the warbot dialog as its selection limit.
        /// </summary>
        private const int mMaxWarbot = 5;
        /// <summary>
        /// Number of impact plus buttons. AcceptImpact(List) clears and re-shows every index below
        /// this value.
        /// </summary>
        private const int mMaxImpacts = 5;

        /// <summary>
        /// Template plus button that becomes slot 0 itself; Start clones it for slots 1 to 4.
        /// </summary>
        public GameObject butonsNewWarBot;
        public GameObject nodeButtonWarBot;

        public GameObject buttonsNewImpact;
        public GameObject nodeButtonImpact;
        public GameObject WarbotSlotPrefab;
        public GameObject ImpactSlotPrefab;
        public GameObject saveGameObject;

        /// <summary>
        /// One entry per warbot slot, indexed by the number in the slot button's name; null marks
        /// an empty slot. Start fills it with mMaxWarbot nulls.
        /// </summary>
        public List<PreparationMissionSlotNew> mvPreparationMissionSlot;
        private List<GameObject> mvButtonWarBot;
        /// <summary>
        /// One HalfModuleInfo per impact slot, indexed like mvButtonImpact; null marks an empty
        /// slot.
        /// </summary>
        public List<HalfModuleInfo> mvImpact;
        private List<GameObject> mvButtonImpact;

        public bool isClickForBotOrPlus;
        public MissionText missionText;
        private MissionTypeDTO _missionTypeDTO;
        private BriefingService _briefSvc;
        private HangarService _hangarService;
        private WarehouseService _warehouseService;

        public GameObject StartMissionButton;
        public GameObject StartOfflineMissionButton;
        public GameObject ExitButton;

        public Net.Galreto.Warbots.Server.Connection.Connection _Connection;
        private DateTime timeNow;
        private bool mIsOfflineMission;


        public DialogWarBotNew DialogWarBotNew;
        public DialogImpactNew DialogImpactNew;

        public UITable BasePointForMissionDetail;

        public GameObject PrefabTitleAndText;
        public GameObject PrefabTitleAndResources;

        /// <summary>
        /// Warbot names of the mission being started. They are filled in OnClickStartMission but
        /// handed to SaveWarbotAndImpact only in OnStartMission, after the server has accepted the
        /// mission.
        /// </summary>
        private List<string> saveWarbots;
        /// <summary>
        /// Impact id and amount pairs of the mission being started, persisted together with
        /// saveWarbots.
        /// </summary>
        private List<KeyValuePair<string, int>> saveImpacts;
        /// <summary>
        /// Hangar data. After SortWarbots, mvWarbots[i] and mvWarbotInfos[i] describe the same
        /// warbot, and LoadCommands relies on that pairing by index.
        /// </summary>
        public List<WarbotInfo> mvWarbotInfos = new List<WarbotInfo>();
        public List<Warbot> mvWarbots = new List<Warbot>();
        /// <summary>
        /// Warehouse items offered in the impact dialog; LoadCommands also uses them to cap
        /// restored impact amounts.
        /// </summary>
        public List<WarehouseItem> mvImpacts = new List<WarehouseItem>();

        private static readonly object multiplyLock = new object();
        

        /// <summary>
        /// Resolves the game connection's services before LoadInfo uses them, and throws
        /// SystemException if that connection is not logged in.
        /// </summary>
        public void Start()
        {
            if (Context.IsActiveTutorial)
            {
                // Defers tutorial key setup to the Wait coroutine, so it runs after Start has
                // built the buttons that OnActionInitTutorialKey flashes.
                StartCoroutine(Wait(0.0f));
                Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
            }
            _Connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
            if (!_Connection.IsLogined) { throw new SystemException("not logined"); }
            _briefSvc = _Connection.BriefingService;
            _hangarService = _Connection.HangarService;
            _warehouseService = _Connection.WarehouseService;

            mvPreparationMissionSlot = new List<PreparationMissionSlotNew>();
            mvButtonWarBot = new List<GameObject>();
            mvButtonImpact = new List<GameObject>();
            mvImpact = new List<HalfModuleInfo>();
            // Both slot lists start as five nulls, so index assignment in
            // AcceptWarBot/AcceptImpact and the null checks in DeleteBot/DeleteImpact work before
            // anything is chosen.
            for (int i = 0; i < mMaxWarbot; i++)
            {
                mvPreparationMissionSlot.Add(null);
                mvImpact.Add(null);
            }

            // Starts at 1 because the template is slot 0. Each clone is shifted 209 units per
            // index from the position read before reparenting; for example, slot 3 gets x + 627.
            for (int i = 1; i < mMaxWarbot; i++)
            {
                GameObject go = (GameObject)Instantiate(butonsNewWarBot);
                Vector3 tempPos = go.transform.localPosition;
                go.transform.parent = nodeButtonWarBot.transform;
                tempPos.x += i * (209);
                go.transform.localPosition = tempPos;
                // The name is the slot index. AcceptWarBot and OnDeleteWarBot read it back with
                // Convert.ToInt32, so it must stay a plain integer string.
                go.name = i.ToString();
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.AddComponent<SoundButton>().nameSound = "1";
                // The visible label is one-based, so the clone named "1" shows "2".
                go.GetComponent<PreparationWarbotButton>().Number.text = (i + 1).ToString();
                UIEventListener.Get(go).onClick = ((tempGO) =>
                {
                    OnClickWarBotsButton(tempGO);
                });
                // The template is wired and added during the first pass, ahead of the clone, so
                // mvButtonWarBot ends up ordered "0" to "4", matching the slot names.
                if (i == 1)
                {

                    butonsNewWarBot.name = "0";
                    UIEventListener.Get(butonsNewWarBot).onClick = ((tempGO) =>
                    {
                        OnClickWarBotsButton(tempGO);
                    });
                    mvButtonWarBot.Add(butonsNewWarBot);
                }
                mvButtonWarBot.Add(go);
            }

            for (int i = 1; i < mMaxImpacts; i++)
            {
                GameObject go = (GameObject)Instantiate(buttonsNewImpact);
                Vector3 tempPos = go.transform.localPosition;
                go.transform.parent = nodeButtonImpact.transform;
                // Same layout as the warbot buttons, with a 155-unit step: slot 2 sits at x + 310.
                tempPos.x += i * 155; // hard code, нада так скоро
                go.transform.localPosition = tempPos;
                go.name = i.ToString();
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                UIEventListener.Get(go).onClick = OnClickImpactsButton;
                go.AddComponent<SoundButton>().nameSound = "1";
                if (i == 1)
                {
                    buttonsNewImpact.name = "0";
                    UIEventListener.Get(buttonsNewImpact).onClick = OnClickImpactsButton;
                    mvButtonImpact.Add(buttonsNewImpact);
                }
                mvButtonImpact.Add(go);
            }

            // Both start buttons share one handler, which tells them apart by comparing the
            // clicked GameObject with StartOfflineMissionButton.
            UIEventListener.Get(StartMissionButton).onClick = OnClickStartMission;
            UIEventListener.Get(StartOfflineMissionButton).onClick = OnClickStartMission;

            // The mission chosen on an earlier screen. SetMissionText returns at once when it is
            // null, and below it is then replaced by a ФАРМИНГОВАЯ placeholder so later reads of
            // Kind.Value have a value.
            _missionTypeDTO = TempStorage.Get_MissionTypeDTO();
            SetMissionText(_missionTypeDTO);

            LoadInfo();

            if (_missionTypeDTO == null)
            {
                _missionTypeDTO = new MissionTypeDTO();
                _missionTypeDTO.Kind = MissionTypeKind.ФАРМИНГОВАЯ;
            }

            // Applies the initial styling; with no warbot slot filled, both start buttons get the
            // inactive sprite.
            CheckAcceptButton();
        }

        /// <summary>
        /// Adds three rows under BasePointForMissionDetail, named "1" to "3": objectives, reward
        /// resources, and description. The text is looked up by mission id.
        /// </summary>
        public void SetMissionText(MissionTypeDTO missionTypeDto)
        {
            if (missionTypeDto == null) return;
            string missionTypeDescriptions = MissionDesctiptions.GetMissionDescription(missionTypeDto.Id);
            string missionTypeObjectives = MissionDesctiptions.GetMissionObjectives(missionTypeDto.Id);
            int ore = 0;
            int gas = 0;
            if (missionTypeDto != null)
            {
                // Ore and Gas may be null; a missing value is shown as 0.
                if (missionTypeDto.CompleteResult.Ore != null)
                    ore = (int)missionTypeDto.CompleteResult.Ore;
                if (missionTypeDto.CompleteResult.Gas != null)
                    gas = (int)missionTypeDto.CompleteResult.Gas;
            }
            GameObject obj = (GameObject)NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndText);
            obj.name = "1";
            obj.GetComponent<PrefabTitleAndText>().Init(Localization.Localize("OBJECTIVE_MISSION"), missionTypeObjectives);

            obj = (GameObject)NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndResources);
            obj.name = "2";
            obj.GetComponent<PrefabTitleAndResources>().Init(Localization.Localize("RESOURCES_MISSION"), ore.ToString(), gas.ToString());

            obj = (GameObject)NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndText);
            obj.name = "3";
            obj.GetComponent<PrefabTitleAndText>().Init(Localization.Localize("DESCRIPTION_MISSION"), missionTypeDescriptions);

            // Forces the table to lay out the new rows straight away.
            BasePointForMissionDetail.repositionNow = true;
            BasePointForMissionDetail.Reposition();
        }
        private void LoadInfo()
        {
            // Both results come back through callbacks. HangarInfo stores and sorts warbots, and
            // OnImpactsReceived stores impacts and then restores the saved selection.
            _hangarService.GetHangarInfo(HangarInfo);
            _warehouseService.GetImpacts(OnImpactsReceived);
        }
        // Warbot
        private void HangarInfo(int count, List<Warbot> warbots, List<WarbotInfo> warbotInfos)
        {
            if (mvWarbots == null)
                mvWarbots = new List<Warbot>();
            if (mvWarbotInfos == null)
                mvWarbotInfos = new List<WarbotInfo>();
            mvWarbots.AddRange(warbots);
            mvWarbotInfos.AddRange(warbotInfos);
            SortWarbots();

        }
        /// <summary>
        /// Appends the warehouse items, then restores the saved warbot and impact picks through
        /// LoadCommands.
        /// </summary>
        public void OnImpactsReceived(List<WarehouseItem> warehouseItems)
        {
            if (mvImpacts == null)
                mvImpacts = new List<WarehouseItem>();
            mvImpacts.AddRange(warehouseItems);
            LoadCommands();
        }
        /// <summary>
        /// Each saved warbot name is matched against mvWarbots by Name, and each match fills the
        /// next slot in order. The target slot is passed through saveGameObject because
        /// AcceptWarBot(Warbot, WarbotInfo) reads its slot from that field. The same i indexes
        /// mvWarbotInfos, which works because SortWarbots keeps the two lists aligned.
        /// </summary>
        public void LoadCommands()
        {
            List<string> saveWarbots = Context.ServiceGO.GetComponent<SaveWarbotAndImpact>().GetWarbots();
            List<KeyValuePair<string, int>> saveImpacts = Context.ServiceGO.GetComponent<SaveWarbotAndImpact>().GetImpacts();
            int index = 0;
            foreach (string warbotName in saveWarbots)
            {
                for (int i = 0; i < mvWarbots.Count; i++)
                {
                    if (mvWarbots[i].Name == warbotName)
                    {
                        saveGameObject = mvButtonWarBot[index];
                        AcceptWarBot(mvWarbots[i], mvWarbotInfos[i]);
                        index++;
                    }
                }
            }
            // Rebuilds each saved impact as a WarehouseItem, capped at the warehouse stock: saved
            // 3 with 2 in stock becomes 2. Ids absent from mvImpacts are skipped and use no slot
            // index.
            index = 0;
            foreach (KeyValuePair<string, int> item in saveImpacts)
            {
                WarehouseItem temp = new WarehouseItem();
                temp.IsImpact = true;
                temp.Id = item.Key;
                temp.Count = item.Value;
                bool maxValue = false;
                foreach (WarehouseItem item1 in mvImpacts)
                {
                    if (item1.Id == temp.Id)
                    {
                        if (item1.Count < temp.Count)
                        {
                            temp.Count = item1.Count;
                        }
                        maxValue = true;
                    }
                }
                if (maxValue)
                {
                    AcceptImpact(temp, index);
                    index++;
                }
            }
            // Recomputes the start button state now that slots may be filled.
            CheckAcceptButton();
        }

        /// <summary>
        /// Reorders warbots into three groups, keeping the original order inside each: first those
        /// with a chassis that are not UNDER_CONSTRUCTION, then those without a chassis, then those
        /// with a chassis that are UNDER_CONSTRUCTION. For example, infos A(working), B(no
        /// chassis), C(under construction), D(working) become A, D, B, C. Both lists are rebuilt
        /// from the same loop so their indexes stay paired.
        /// </summary>
        public void SortWarbots()
        {
            List<WarbotInfo> tempWarBotsInfosWork = new List<WarbotInfo>();
            List<WarbotInfo> tempWarBotsInfosNotWork = new List<WarbotInfo>();
            List<WarbotInfo> tempWarBotsInfos = new List<WarbotInfo>();

            List<Warbot> tempWarBotsWork = new List<Warbot>();
            List<Warbot> tempWarBotsNotWork = new List<Warbot>();
            List<Warbot> tempWarBots = new List<Warbot>();

            foreach (var item in mvWarbotInfos)
            {
                WarbotInfo infoWarbot = item;
                // Looks up the warbot by name, so each info needs a warbot with the same Name;
                // with duplicate names, Find returns the first.
                Warbot warbot = mvWarbots.Find(p => p.Name == infoWarbot.Name);
                if (warbot.ChasisModuleInstance == null)
                {
                    tempWarBotsInfosNotWork.Add(infoWarbot);
                    tempWarBotsNotWork.Add(warbot);
                }
                else
                {
                    if (infoWarbot.Status == WarbotStatus.UNDER_CONSTRUCTION)
                    {
                        tempWarBotsInfos.Add(infoWarbot);
                        tempWarBots.Add(warbot);
                    }
                    else
                    {
                        tempWarBotsInfosWork.Add(infoWarbot);
                        tempWarBotsWork.Add(warbot);
                    }
                }
            }
            mvWarbots.Clear();
            mvWarbotInfos.Clear();
            mvWarbotInfos.AddRange(tempWarBotsInfosWork);
            mvWarbotInfos.AddRange(tempWarBotsInfosNotWork);
            mvWarbotInfos.AddRange(tempWarBotsInfos);

            mvWarbots.AddRange(tempWarBotsWork);
            mvWarbots.AddRange(tempWarBotsNotWork);
            mvWarbots.AddRange(tempWarBots);
        }

        /// <summary>
        /// When CheckAcceptButton reports not ready, the handler only plays a sound and returns.
        /// Otherwise it plays a different sound for each button before validating further.
        /// </summary>
        void OnClickStartMission(GameObject go)
        {
            if (!CheckAcceptButton())
            {
                NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_2",
                 0.0f, 1.0f);
                return;
            }

            if (go == StartOfflineMissionButton)
            {
                NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_30",
                    0.0f, 1.0f);
            }
            else
            {
                NewSoundManager.SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_29",
                    0.0f, 1.0f);
            }
            
            //CHECKPOINT OFFLINE
            if (go == StartOfflineMissionButton)
            {
                // Offline start needs a ФАРМИНГОВАЯ mission with no СКРИПТОВОЙ objective and no
                // active tutorial. These are the same conditions under which ActiveAcceptButton
                // greys out the offline button.
                if ((_missionTypeDTO.Kind.Value == MissionTypeKind.ФАРМИНГОВАЯ && !IsFarmingMission()) == true)
                    return;

                if (Context.IsActiveTutorial || _missionTypeDTO.Kind.Value != MissionTypeKind.ФАРМИНГОВАЯ)
                    return;
            }

            // Fresh lists for each attempt; they are persisted only once the server confirms the
            // start.
            saveWarbots = new List<string>();
            saveImpacts = new List<KeyValuePair<string, int>>();        

            List<GlobalBotInfo> botsToPlay = new List<GlobalBotInfo>();
            // Every filled slot becomes a GlobalBotInfo owned by the current account. A chosen
            // warbot without a body or chassis module shows a message and aborts the whole start,
            // and the partly built list is discarded.
            foreach (var preparationMissionSlot in mvPreparationMissionSlot)
            {
                if (preparationMissionSlot == null)
                    continue;
                var badPartProtection = new GlobalBotInfo();
                badPartProtection.BotName = preparationMissionSlot.Warbot.Name;
                badPartProtection.OwnerAccountId = PlayerContext.Account.Id;
                botsToPlay.Add(badPartProtection);
                saveWarbots.Add(preparationMissionSlot.Warbot.Name);

                if (preparationMissionSlot.Warbot.BodyModuleInstance == null
                    || preparationMissionSlot.Warbot.ChasisModuleInstance == null)
                {
                    MsgBox.ShowInfo(Localization.Localize("preparation_mission_message_not_found_body"), MsgBoxButtons.OK, null);
                    return;
                }


            }
            // Stops when no slot holds a warbot.
            if (botsToPlay.Count <= 0)
            {
                HelpBox.Show(Localization.Localize("preparation_mission_message_not_found_warbot"), MsgBoxButtons.OK, null, HelpBox.EnumWindowSizeHelpBox.SMALL);
                return;
            }

            NewMissionDTO newMission = new NewMissionDTO();
            newMission.MissionTypeId = _missionTypeDTO.Id;
            newMission.BotsToPlay = botsToPlay;
            newMission.AccountId = PlayerContext.Account.Id;
            // The chained assignment also stores the offline flag in mIsOfflineMission, because
            // OnStartMission runs later and picks the scene from that field.
            newMission.AutoMode = mIsOfflineMission = (go == StartOfflineMissionButton);

            Debug.LogError("Mission ID := " + _missionTypeDTO.Id);
            Debug.Log("newAcountId : " + PlayerContext.Account.Id);

            newMission.Impacts = new List<ImpactInfoDTO>();
            // Each filled impact slot sends its module's id and count; the same pair is saved, and
            // LoadCommands later caps it at the stock on hand.
            foreach (var halfModuleInfo in mvImpact)
            {
                if (halfModuleInfo == null)
                    continue;
                var impactt = new ImpactInfoDTO();
                impactt.Amount = halfModuleInfo._module.Count;
                impactt.ImpactId = halfModuleInfo._module.Id;

                newMission.Impacts.Add(impactt);
                saveImpacts.Add(new KeyValuePair<string, int>(impactt.ImpactId, impactt.Amount));
            }

            // Success goes to OnStartMission; rejection returns a restriction list to
            // OnMissionStartError.
            _briefSvc.StartMission(newMission, OnStartMission, OnMissionStartError);

            
        }
        
        /// <summary>
        /// Saves the picks only after the server has accepted the mission. Offline mode loads the
        /// Terminal scene and skips both the tutorial step and storing the mission id. Online mode
        /// ends the tutorial if it is at its final preparation step, stores the id for the Battle
        /// scene, and loads that scene.
        /// </summary>
        void OnStartMission(CurrentMissionDTO startedMission)
        {
            Net.Galreto.Warbots.Logger.Log.Debug("Mission Start");
            Context.ServiceGO.GetComponent<SaveWarbotAndImpact>().AddInformationForBotAndImpacts(saveWarbots, saveImpacts);
            if (mIsOfflineMission == true)
            {
                // Выполнить миссию в режиме оффлайн.
                Application.LoadLevel("Terminal");
                return;
            }
            if (Context.IsActiveTutorial && Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL)
            {
                Context.IsActiveTutorial = false;
                Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.TUTORIAL_FINISH);
            }
            TempStorage.Put_MissionId(startedMission.MissionId);
            Application.LoadLevel("Battle");
        }

        /// <summary>
        /// Shows one message box per restriction, using the restriction type's enum name as the
        /// localization key.
        /// </summary>
        void OnMissionStartError(List<MissionRestriction> rests)
        {
            Net.Galreto.Warbots.Logger.Log.Debug("can't start mission, restrictions = {0}", rests.Count);
            foreach (var restriction in rests)
            {
                MsgBox.ShowInfo(Localization.Localize(restriction.Type.ToString()), MsgBoxButtons.OK, null);
            }
        }

        /// <summary>
        /// Returns the WarehouseItems of the filled impact slots, not names. The impact dialog uses
        /// them to mark the current selection.
        /// </summary>
        public List<WarehouseItem> GetImpactsName()
        {
            List<WarehouseItem> warehouses = new List<WarehouseItem>();
            foreach (HalfModuleInfo halfModule in mvImpact)
            {
                if(halfModule != null)
                {
                    warehouses.Add(halfModule._module);
                }
            }
            return warehouses;
        }

        /// <summary>
        /// At either tutorial step, queues the impact selection tutorial. The dialog is then opened
        /// with the whole warehouse list, and its result arrives in AcceptImpact(List).
        /// </summary>
        public void OnClickImpactsButton(GameObject go)
        {

            if (Context.IsActiveTutorial == true)
            {
                if (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().AddTutorial(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Impact);
                }
                else if (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().AddTutorial(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Impact);
                }
            }
            this.DialogImpactNew.InitInformation(mvImpacts, AcceptImpact, false, true);
            this.DialogImpactNew.SetModuleSelected(GetImpactsName());
        }

        /// <summary>
        /// Clicking a filled impact slot reopens the same dialog.
        /// </summary>
        public void OnClickImpact(GameObject go)
        {
            OnClickImpactsButton(go);
        }

        /// <summary>
        /// Replaces the whole impact selection. Every slot is cleared and every plus button shown,
        /// then slots are filled from index 0 in list order, hiding the plus button beneath each.
        /// For example, two items fill slots 0 and 1 and leave buttons 2 to 4 visible.
        /// </summary>
        private void AcceptImpact(List<WarehouseItem> halfModuleInfos)
        {

            int index = 0;
            for (index = 0; index < mMaxImpacts; index++)
            {
                DeleteImpact(index);
                mvButtonImpact[index].SetActive(true);
            }
            index = 0;
            foreach (WarehouseItem halfModuleInfo in halfModuleInfos)
            {
                isClickForBotOrPlus = false;
                AcceptImpact(halfModuleInfo, index);
                NGUITools.SetActive(mvButtonImpact[index], false);
                index++;
            }


            CheckAcceptButton();
        }
        /// <summary>
        /// Places an impact slot on top of the plus button at index, copying its position, scale
        /// and name so OnDeleteImpact can parse the index back. The slot's Base child is hidden, a
        /// click reopens the dialog, and a DeleteItemFromDelta with length 80 reports removal to
        /// OnDeleteImpact.
        /// </summary>
        public void AcceptImpact(WarehouseItem warehouseItem, int index)
        {
            GameObject temp = NGUITools.AddChild(nodeButtonImpact.gameObject, ImpactSlotPrefab);
            HalfModuleInfo ims = temp.GetComponent<HalfModuleInfo>();
            ims.Init(warehouseItem, true);
            temp.transform.localPosition = mvButtonImpact[index].transform.localPosition;
            temp.transform.localScale = mvButtonImpact[index].transform.localScale;
            temp.name = mvButtonImpact[index].name;
            ims.Base.gameObject.SetActive(false);
            ims.OnClickAction = OnClickImpact;
            DeleteItemFromDelta dragToDelete = ims.transform.gameObject.AddComponent<DeleteItemFromDelta>();
            dragToDelete.length = 80.0f;

            dragToDelete.OnDeleteAction = OnDeleteImpact;
            mvImpact[index] = ims;
        }
        /// <summary>
        /// The slot's name is its index. The plus button at that index is shown again, then the
        /// slot is destroyed.
        /// </summary>
        public void OnDeleteImpact(DeleteItemFromDelta item)
        {
            GameObject itemGameObject = item.transform.gameObject;
            Debug.Log(itemGameObject.name);
            int index = Convert.ToInt32(itemGameObject.name);
            mvButtonImpact[index].SetActive(true);
            DeleteImpact(index);
        }
        /// <summary>
        /// Collects the label text of filled slots, not Warbot.Name. The warbot dialog uses these
        /// names to mark what is already chosen.
        /// </summary>
        public List<string> GetWarBotName()
        {
            List<string> wbns = new List<string>();
            foreach (PreparationMissionSlotNew item in mvPreparationMissionSlot)
            {
                if (item != null)
                {
                    wbns.Add(item.Name.text);
                }
            }
            return wbns;
        }

        /// <summary>
        /// Opens the dialog with the sorted hangar lists and a limit of mMaxWarbot; its result
        /// arrives in AcceptWarBot(List). The tutorial steps are queued after the dialog is set up.
        /// </summary>
        public void OnClickWarBotsButton(GameObject go)
        {
            this.DialogWarBotNew.Init(mvWarbots, mvWarbotInfos, mMaxWarbot, AcceptWarBot);
            this.DialogWarBotNew.SetSelectedWarbots(GetWarBotName());
            if (Context.IsActiveTutorial)
            {
                if (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().AddTutorial(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Warbot);
                }
                else if (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT)
                {
                    Context.ServiceGO.GetComponent<TutorialController>().AddTutorial(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Warbot);
                }
            }
        }
        /// <summary>
        /// Clicking a filled warbot slot reopens the same dialog.
        /// </summary>
        public void OnClickWarBot(GameObject go)
        {
            OnClickWarBotsButton(go);
        }
        /// <summary>
        /// Uses the same index-by-name scheme as OnDeleteImpact: show the plus button again, then
        /// destroy the slot.
        /// </summary>
        public void OnDeleteWarBot(DeleteItemFromDelta item)
        {
            GameObject itemGameObject = item.transform.gameObject;
            Debug.Log(itemGameObject.name);
            int index = Convert.ToInt32(itemGameObject.name);
            mvButtonWarBot[index].SetActive(true);
            DeleteBot(index);
        }

        /// <summary>
        /// Clears all five slots and shows all plus buttons, then refills from slot 0 in list
        /// order. saveGameObject is pointed at each slot's button before the single-warbot overload
        /// runs, because that overload reads its target from it.
        /// </summary>
        public void AcceptWarBot(List<PreparationMissionSlotNew> preparationMissionSlots)
        {
            int index = 0;
            for (index = 0; index < mMaxWarbot; index++)
            {
                DeleteBot(index);
                mvButtonWarBot[index].SetActive(true);
            }
            index = 0;
            foreach (var warbot in preparationMissionSlots)
            {
                isClickForBotOrPlus = false;
                saveGameObject = mvButtonWarBot[index];
                Warbot warbotInApp = warbot.Warbot;
                WarbotInfo infoWarbot = warbot.WarbotInfo;
                AcceptWarBot(warbotInApp, infoWarbot);
                index++;

            }
            CheckAcceptButton();
        }
        /// <summary>
        /// Precondition: saveGameObject must hold a plus button. Its name gives the slot (button
        /// "2" fills mvPreparationMissionSlot[2]), it is hidden, and the new slot prefab takes its
        /// position, scale and name so deletion can recover the index.
        /// </summary>
        public void AcceptWarBot(Warbot warbot, WarbotInfo warbotinfo)
        {

            int i = Convert.ToInt32(saveGameObject.name);
            NGUITools.SetActive(saveGameObject, false);



            GameObject temp = NGUITools.AddChild(nodeButtonWarBot.gameObject, WarbotSlotPrefab);
            PreparationMissionSlotNew warbotInMission = temp.GetComponent<PreparationMissionSlotNew>();
            warbotInMission.Init(warbot, true);
            warbotInMission.UpdateInfo(warbotinfo);
            warbotInMission.gameObject.AddComponent<SoundButton>().nameSound = "1";
            temp.transform.localPosition = saveGameObject.transform.localPosition;
            temp.transform.localScale = saveGameObject.transform.localScale;
            temp.name = saveGameObject.name;
            warbotInMission.OnClickAction = OnClickWarBot;
            DeleteItemFromDelta dragToDelete = warbotInMission.transform.gameObject.AddComponent<DeleteItemFromDelta>();
            dragToDelete.OnDeleteAction = OnDeleteWarBot;
            mvPreparationMissionSlot[i] = warbotInMission;
        }
        /// <summary>
        /// Does nothing for an empty slot. Callbacks are detached before Destroy, which Unity
        /// defers to the end of the frame, so the doomed object cannot call back in the meantime.
        /// Callers decide whether to show the plus button again.
        /// </summary>
        public void DeleteBot(int index)
        {
            if (mvPreparationMissionSlot[index] == null)
            {
                return;
            }

            GameObject goDeleted = mvPreparationMissionSlot[index].transform.gameObject;
            PreparationMissionSlotNew warbotInMission = goDeleted.GetComponent<PreparationMissionSlotNew>();
            warbotInMission.OnClickAction = null;
            DeleteItemFromDelta dragToDelete = goDeleted.GetComponent<DeleteItemFromDelta>();
            dragToDelete.OnDeleteAction = null;
            mvPreparationMissionSlot[index] = null;
            Destroy(goDeleted);
        }
        /// <summary>
        /// Same teardown as DeleteBot, applied to an impact slot.
        /// </summary>
        public void DeleteImpact(int index)
        {
            if (mvImpact[index] == null)
            {
                return;
            }

            GameObject goDeleted = mvImpact[index].transform.gameObject;
            HalfModuleInfo impactMission = goDeleted.GetComponent<HalfModuleInfo>();
            impactMission.OnClickAction = null;
            DeleteItemFromDelta dragToDelete = goDeleted.GetComponent<DeleteItemFromDelta>();
            dragToDelete.OnDeleteAction = null;
            mvImpact[index] = null;
            Destroy(goDeleted);
        }

        /// <summary>
        /// Styles both start buttons red when active and grey otherwise. The offline button is then
        /// forced grey under the same conditions that make OnClickStartMission refuse an offline
        /// start. This reads _missionTypeDTO.Kind.Value, so it relies on _missionTypeDTO being set.
        /// </summary>
        void ActiveAcceptButton(bool active)
        {
            string normalSpriteName = "button_main_02";
            string pressedSpriteName = "button_main_02";
            if (active)
            {
                normalSpriteName = "button_red_00";
                pressedSpriteName = "button_red_01";
            }

            StartMissionButton.GetComponent<WBUIImageButton>().normalSprite = normalSpriteName;
            StartMissionButton.GetComponent<WBUIImageButton>().pressedSprite = pressedSpriteName;
            StartMissionButton.GetComponent<WBUIImageButton>().target.spriteName = normalSpriteName;
            StartMissionButton.GetComponent<WBUIImageButton>().target.MakePixelPerfect();

            StartOfflineMissionButton.GetComponent<WBUIImageButton>().normalSprite = normalSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().pressedSprite = pressedSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().target.spriteName = normalSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().target.MakePixelPerfect();


            if ((_missionTypeDTO.Kind.Value == MissionTypeKind.ФАРМИНГОВАЯ && !IsFarmingMission()) == true)
            {
                DisableButton();
            }
            if (Context.IsActiveTutorial || _missionTypeDTO.Kind.Value != MissionTypeKind.ФАРМИНГОВАЯ)
            {
                DisableButton();
            }
        }

        /// <summary>
        /// False when there is no mission or no objectives list; otherwise true unless some
        /// objective has type СКРИПТОВОЙ. An empty objectives list gives true.
        /// </summary>
        bool IsFarmingMission()
        {
            bool farming = true;
            if (_missionTypeDTO == null || _missionTypeDTO.Objectives == null) return false;
            foreach (MissionObjectiveDTO objectiveDTO in _missionTypeDTO.Objectives)
            {
                if (objectiveDTO.Type != null && objectiveDTO.Type == MissionObjectiveType.СКРИПТОВОЙ) farming = false;
            }
            return farming;
        }

        /// <summary>
        /// Only changes sprites. Clicks still reach OnClickStartMission, which applies its own
        /// offline checks.
        /// </summary>
        private void DisableButton()
        {
            string normalSpriteName = "button_main_02";
            string pressedSpriteName = "button_main_02";
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().normalSprite = normalSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().pressedSprite = pressedSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().target.spriteName = normalSpriteName;
            StartOfflineMissionButton.GetComponent<WBUIImageButton>().target.MakePixelPerfect();
        }

        /// <summary>
        /// Ready means at least one warbot slot is filled, plus at least one impact slot during the
        /// tutorial. The result restyles the buttons and also gates OnClickStartMission.
        /// </summary>
        bool CheckAcceptButton()
        {
            bool anyWarbot = mvPreparationMissionSlot.Any(preparationMissionSlot => preparationMissionSlot != null);
            if (!anyWarbot)
            {
                ActiveAcceptButton(false);
                return false;
            }
            else
            {
                if (Context.IsActiveTutorial)
                {
                    bool anyImpact = mvImpact.Any(impactsSlot => impactsSlot != null);
                    if (!anyImpact)
                    {
                        ActiveAcceptButton(false); //кнопка
                        return false;
                    }
                }
            }

            ActiveAcceptButton(true);

            return true;
        }
        /// <summary>
        /// TutorialController calls this through OnActionInitTutorialKey, which Start assigns. At
        /// each tutorial step it starts or stops the flashing of the warbot and impact plus
        /// buttons.
        /// </summary>
        private void OnActionInitTutorialKey()
        {
            switch (Context.CurrentTutorial)
            {
                case TutorialController.eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA:
                    foreach (var var in mvButtonWarBot)
                    {
                        var.GetComponent<FlashButtonControll>().SetTutorialActive();
                    }
                    foreach (var var in mvButtonImpact)
                    {
                        var.GetComponent<FlashButtonControll>().SetTutorialActive();
                    }
                    break;
                case TutorialController.eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT:
                    //если выбрали танк, иконки танков отключаем
                    foreach (var var in mvButtonWarBot)
                    {
                        var.GetComponent<FlashButtonControll>().DisableTutorialActive();
                    }
                    break;
                case TutorialController.eTutorial.PREPARATION_MISSION_1_IMPACT_ADD:
                    //если выбрали импакт, иконки импакта отключаем
                    foreach (var var in mvButtonImpact)
                    {
                        var.GetComponent<FlashButtonControll>().DisableTutorialActive();
                    }
                    break;
                case TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT:
                    foreach (var var in mvButtonImpact)
                    {
                        var.GetComponent<FlashButtonControll>().SetTutorialActive();
                    }
                    break;
                case TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT:
                    foreach (var var in mvButtonWarBot)
                    {
                        var.GetComponent<FlashButtonControll>().SetTutorialActive();
                    }
                    break;
            }
        }

        /// <summary>
        /// After the delay, an active tutorial whose key list matches Tutorial_5 and that has not
        /// reached TUTORIAL_FINISH is moved to PREPARATION_MISSION_1 before InitTutorialKey runs.
        /// </summary>
        public IEnumerator Wait(float time)
        {
            yield return new WaitForSeconds(time);
            if (Context.IsActiveTutorial && 
                Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Context.ServiceGO.GetComponent<TutorialController>().Tutorial_5) &&
                Context.CurrentTutorial < TutorialController.eTutorial.TUTORIAL_FINISH)
            {
                Context.CurrentTutorial = TutorialController.eTutorial.PREPARATION_MISSION_1;
            }
            Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
        }
    }
}
