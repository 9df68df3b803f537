/*
 * Runs the hangar screen. It lists the player's robots as slots, adds empty and purchasable slots,
 * and shows the selected robot as a large model with its stats. From there it sends the robot
 * either to the constructor scene or into the repair flow. Start requires a logged-in game
 * connection, after which UpdateWarbots asks the hangar service for robots, robot info and the
 * empty-slot count, whose callbacks fill the shared Container table. Selecting a robot stores its
 * slot, rebuilds the center model and picks between the garage button and the repair button. The
 * repair cost arrives asynchronously into mRepairCostDto, which ClickRepair reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using HTTP = Net.Galreto.Warbots.Model;

namespace NewHangar
{
    public class HangarController : MonoBehaviour
    {
        public HangarSlots WarbotSlots;
        public UITable Container;
        public GameObject EmptySlotPrefab;
        public GameObject BuySlotPrefab;
        public HangarSpecsController Specs;
        public GameObject PutWarbotIntoGarage;
        public ConfirmNewWarbotPanelController ConfirmNewWarbot;


        /// <summary>
        /// Parent of the large model of the selected robot; its first child, if any, is the model
        /// currently shown.
        /// </summary>
        public Transform CenterBigModel;
        /// <summary>
        /// Left and Right are widgets whose facing edges, measured relative to UICamera, bound the
        /// horizontal space available for the model.
        /// </summary>
        public Transform Left;
        public Transform Right;
        public Transform UICamera;

        /// <summary>
        /// Ремонтная информация
        /// </summary>
        public MainRepairButtonController MainRepairButtonController;
        public RepairWindowController RepairWindowController;
        /// <summary>
        /// Информация о сохранении
        /// </summary>
        private string mSaveNameWarbots;
        private long mSaveWarbotCostRepair;
        /// <summary>
        /// Repair cost of the robot named in mSaveNameWarbots. It is null until the server answers
        /// or while the selected robot is at full health, and ClickRepair does nothing while it is
        /// null.
        /// </summary>
        private RepairCostDTO mRepairCostDto;

        /// <summary>
        /// Model and slot of the last selected robot, used after a repair to show it at full
        /// health.
        /// </summary>
        private GameObject mSaveWarbot;
        private HangarSlot mSaveHangarSlot;

        private Net.Galreto.Warbots.Server.Connection.Connection _conn;
        private HangarService _hangar;
        private MaintenanceService _maintenance;
        /// <summary>
        /// Set only when a robot slot is selected; until then the garage button does nothing.
        /// </summary>
        private HangarSlot _selectedWarbotSlot;

        private GameObject _selectedEmptySlot;
        /// <summary>
        /// The buy slot clicked last, destroyed once the purchase is confirmed.
        /// </summary>
        private GameObject _selectedBuySlot;
        /// <summary>
        /// Инициализация
        /// </summary>
        public void Start()
        {
            // Throws instead of building the hangar when the game connection is not logged in, so
            // this scene must be entered after login.
            _conn = Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
            if (!_conn.IsLogined) {
                throw new SystemException("not login");
            }
            _hangar = _conn.HangarService;
            _maintenance = _conn.MaintenanceService;

            UIEventListener.Get(PutWarbotIntoGarage).onClick = obj => {
                PutWarbotIntoGarageClick();
            };

            UpdateWarbots();

            // The repair button starts hidden; GetRepairButton shows it once a damaged robot is
            // selected.
            WARTools.SetActive(MainRepairButtonController.gameObject, false);
            MainRepairButtonController.OnAction = ClickRepair;
            RepairWindowController.OnActionGasOre = OnActionGasOre;
            RepairWindowController.OnActionGold = OnActionGold;
        }
      
        private void PutWarbotIntoGarageClick()
        {
            if (_selectedWarbotSlot == null) {
                return;
            }

            Warbot warbot = _selectedWarbotSlot.Warbot;
            WarbotInfo info = _selectedWarbotSlot.WarbotInfo;
            // A robot already under construction with a known garage index goes straight to the
            // constructor. Any other robot first asks the server to start maintenance, and that
            // answer supplies the garage index.
            if (info.Status.HasValue
            && info.Status.Value == WarbotStatus.UNDER_CONSTRUCTION
            && info.GarageIndex.HasValue) {
                OnStartMaintenanceDone(info.GarageIndex.Value);
            }
            else {
                string name = warbot.Name;
                _maintenance.StartMaintenance(name, OnStartMaintenanceDone, OnStartMaintenanceError);
            }
  
        }

        /// <summary>
        /// Hands the selected robot and its garage index to the constructor scene through
        /// TempStorage. Both are stored before LoadLevel because loading replaces this scene.
        /// </summary>
        private void OnStartMaintenanceDone(int garageIndex)
        {
            TempStorage.Put_Warbot(_selectedWarbotSlot.Warbot);
            TempStorage.Put("garageIndex", garageIndex);
            Application.LoadLevel("Constructor");
        }

        /// <summary>
        /// Отображение ошибки поступавшей с сервера при присутствии робота в процессе ремонта.
        /// </summary>
        private void OnStartMaintenanceError(string errorType)
        {
            // Only the no_empty_garages error type produces a message box; any other type is
            // ignored.
            if ("no_empty_garages".Equals(errorType)) {
                MsgBox.ShowInfo(Localization.Localize("preparation_mission_message_not_found_garage"), MsgBoxButtons.OK);
            }
        }

        /// <summary>
        /// Обновление слотов робота при входе в ангар
        /// </summary>
        private void UpdateWarbots()
        {
            // Clearing first, and removing the empty and buy slot objects built by Init, avoids
            // duplicate slots when this runs again, as after creating a robot.
            WarbotSlots.Clear();
            // Walks the children backwards so that destroying one does not shift the indices still
            // to be visited. Only the E # and Z # names that Init gives its slots match.
            for (int i = Container.transform.childCount - 1; i >= 0; i--) {
                GameObject child = Container.transform.GetChild(i).gameObject;
                if (child.name.StartsWith("E #") || child.name.StartsWith("Z #")) {
                    NGUITools.Destroy(child);
                }
            }
            // The buy slot is added right away, while robot slots and empty slots are added later
            // from the service callbacks.
            _hangar.GetWarbots(OnWarbotsReceived);
            _hangar.GetEmptyWarbotSlotsCount(OnEmptyWarbotSlotsCountReceived);
            Init(1, BuySlotPrefab, new Action<GameObject>(OnBuySlotClicked), "Z");

            // The garage button shows the inactive sprite until a robot is selected.
            DeactiveButton();
        }

        /// <summary>
        /// Событие на получения словаря роботов
        /// </summary>
        /// <param name="warbots"></param>
        public void OnWarbotsReceived(List<Warbot> warbots)
        {
            // Robot info is requested only after the slots exist, so UpdateInfo has slots to
            // update.
            WarbotSlots.Init(warbots, Container, OnWarbotSelected, OnWarbotSlotClicked);
            _hangar.GetWarbotsInfo(OnWarbotsInfoReceived);
        }

        /// <summary>
        /// Получение информации о роботах
        /// </summary>
        /// <param name="infos">Информация о роботах</param>
        public void OnWarbotsInfoReceived(List<WarbotInfo> infos)
        {
            WarbotSlots.UpdateInfo(infos);
        }

        /// <summary>
        /// Получение количества свободных ячеек у игрока и их инциализация
        /// </summary>
        /// <param name="count">Количество ячеек для робота</param>
        public void OnEmptyWarbotSlotsCountReceived(int count)
        {
            Init(count, EmptySlotPrefab, new Action<GameObject>(OnEmptySlotClicked), "E");
        }

        /// <summary>
        /// Функция для создание пустой и разрешенной ячейки
        /// </summary>
        /// <param name="count"></param>
        /// <param name="slotPrefab"></param>
        public void Init(int count, GameObject slotPrefab, Action<GameObject> onClickAction, string namePrefix)
        {
            // Example: count 3 with prefix E creates E #0, E #1 and E #2, the names UpdateWarbots
            // matches when clearing. A count of zero adds nothing but still repositions the table.
            for (int i = 0; i < count; i++) {
                GameObject slotGO = NGUITools.AddChild(Container.gameObject, slotPrefab);
                slotGO.name = string.Format("{0} #{1}", namePrefix, i);
                UIEventListener gameObjectListener = UIEventListener.Get(slotGO);
                gameObjectListener.onClick = (obj) => {
                    onClickAction(obj);
                };
            }
            // Makes the table lay out its children again so the new slots take their places.
            Container.repositionNow = true;
        }

        /// <summary>
        /// Запоминает выбранный пустой слот для робота
        /// </summary>
        /// <param name="go"></param>
        private void OnEmptySlotClicked(GameObject go)
        {
            _selectedEmptySlot = go;
        }

        /// <summary>
        /// Создание нового робота
        /// </summary>
        /// <param name="warbotName">Имя робота</param>
        private  void AcceptNewWarbot(string warbotName) {
            // On success the hangar list is rebuilt through UpdateWarbots.
            _hangar.CreateWarbot(warbotName, WarbotCreated, CreateWarbotError);
        }

        /// <summary>
        /// Событие на создание робота
        /// </summary>
        /// <param name="warbotName">Имя робота</param>
        private void WarbotCreated(string warbotName) {
            UpdateWarbots();
        }
        /// <summary>
        /// Событие при ошибке создания робота
        /// </summary>
        /// <param name="errorType">тип ошибки</param>
        private void CreateWarbotError(string errorType) { }

        /// <summary>
        /// Открытие информации покупки нового слота
        /// </summary>
        /// <param name="go"></param>
        private void OnBuySlotClicked(GameObject go)
        {
            _selectedBuySlot = go;
            MsgBoxValue msgBoxValue = new MsgBoxValue();
            msgBoxValue.Title = Localization.Localize("BUY_SLOT");
            // The amount in the message is the constant 1000 inserted into the localized format
            // string.
            msgBoxValue.Message = string.Format(Localization.Localize("CONFIRM_BUY_SLOT_FOR_CHIPS_FROMAT"), 1000);
            msgBoxValue.Type = MsgBoxType.INFO;
            msgBoxValue.Buttons = MsgBoxButtons.ACCEPT_CANCEL;
            msgBoxValue.OnSubmit = OnConfirmBuySlot;
            msgBoxValue.MaskMode = MaskMode.INNER;
            MsgBox.Show(msgBoxValue);
        }

        /// <summary>
        /// Отправка статистики
        /// </summary>
        /// <param name="isConfirm">Решение</param>
        private void OnConfirmBuySlot(bool isConfirm)
        {
            string eventKey = "BuySlot";
            Dictionary<string, string> eventtValues = new Dictionary<string, string>();
            // Both answers are logged, so the event records declines as well as purchases.
            eventtValues.Add("Decision", isConfirm ? "Yes" : "No");
            Statistic.LogEvent(eventKey, eventtValues);

            // On confirmation the buy slot object is destroyed and one empty slot named E #0 is
            // added in its place.
            if (isConfirm) {
                Destroy(_selectedBuySlot);
                Init(1, EmptySlotPrefab, new Action<GameObject>(OnEmptySlotClicked), "E");
            }
        }
        private void OnActionGold()
        {
        }
        
        private void OnActionGasOre()
        {
        }        

        /// <summary>
        /// Отображение выбранного робота
        /// </summary>
        /// <param name="slot">Ячейка, хранящая информацию</param>
        public void OnWarbotSelected(HangarSlot slot)
        {
            Specs.Init(slot.WarbotInfo);
            _selectedWarbotSlot = slot;
            mSaveHangarSlot = slot;
            ActiveButton();
            
            GetRepairButton(slot.WarbotInfo);

            // The rotation of the model being replaced is carried over to the new one.
            Quaternion? rotation = null;

            if (CenterBigModel.childCount > 0) {
                rotation = CenterBigModel.GetChild(0).gameObject.transform.rotation;
                // Unity's Destroy takes effect at the end of the frame, so the old model is still
                // a child while the new one is created.
                Destroy(CenterBigModel.GetChild(0).gameObject);
            }
            float DistanceLeft = NGUIMath.CalculateRelativeWidgetBounds(UICamera, Left).max.x;
            float DistanceRight = NGUIMath.CalculateRelativeWidgetBounds(UICamera, Right).min.x;
            
            // The model size is the smaller of the gap between the Left and Right widgets and 70%
            // of the UI root's manual height. Example: a gap of 500 and manualHeight 640 give
            // min(500, 448) = 448.
            float distance = Math.Abs(DistanceLeft - DistanceRight);
            
            float heightCenter = NGUITools.GetRoot(CenterBigModel.gameObject).GetComponent<UIRoot>().manualHeight * 0.7f;

            float smallest = distance < heightCenter ? distance : heightCenter;

            Warbot warBot = _selectedWarbotSlot.Warbot;
            GameObject cur = GameObjectFactory.GetIconWarbot(warBot, smallest, CenterBigModel, true);
            if (rotation != null) {
                cur.transform.rotation = rotation.Value;
            }
            UnityEngine.Debug.Log("hp " + slot.WarbotInfo.Hp + " curentHP := " + slot.WarbotInfo.CurrentHp);
            if (cur.GetComponentInChildren<ControllerDestroySystem>() != null)
            {
                // Damage is passed as the health fraction, for example CurrentHp 30 of Hp 120
                // gives 0.25; OnRepairBot uses 1 for full health.
                cur.GetComponentInChildren<ControllerDestroySystem>().SetDamage(((float)slot.WarbotInfo.CurrentHp) / ((float)slot.WarbotInfo.Hp));
            }

            mSaveWarbot = cur;
        }
        
        /// <summary>
        /// Там нет обработчика правого клика, по этому объект будет взят из функции OnWarbotSelected
        /// </summary>
        public void OnWarbotSlotClicked(HangarSlot slot)
        {

        }
        /// <summary>
        /// ActiveButton and DeactiveButton only swap the garage button's sprites; the click handler
        /// set in Start stays in place either way.
        /// </summary>
        public void ActiveButton()
        {
            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().normalSprite = "button_main_00";
            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().pressedSprite = "button_main_01";
            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().target.spriteName = "button_main_00";
        }

        public void DeactiveButton()
        {

            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().normalSprite = "button_main_02";
            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().pressedSprite = "button_main_02";
            PutWarbotIntoGarage.GetComponent<WBUIImageButton>().target.spriteName = "button_main_02";
        }
        

        
        
        /// <summary>
        /// At full health the garage button is shown, the repair button hidden and any cost
        /// forgotten. When damaged, the repair button is shown instead. If this robot differs from
        /// the one last handled, the cost is reset and a new one requested, with 0 shown until it
        /// arrives. Selecting the same damaged robot again keeps the cost already received.
        /// </summary>
        public void GetRepairButton(WarbotInfo warbotInfo)
        {
            bool flag = false;
            if (warbotInfo.CurrentHp != warbotInfo.Hp)
            {
                WARTools.SetActive(PutWarbotIntoGarage, false);
                WARTools.SetActive(MainRepairButtonController.gameObject, true);
                flag = true;
            }
            else
            {
                WARTools.SetActive(PutWarbotIntoGarage, true);
                WARTools.SetActive(MainRepairButtonController.gameObject, false);
                mRepairCostDto = null;
                mSaveNameWarbots = warbotInfo.Name;
            }
               
            if (flag == false)
            {
                return;
            }
            if (mSaveNameWarbots == warbotInfo.Name)
            {
                return;
            }
            else
            {
                mRepairCostDto = null;
                mSaveNameWarbots = warbotInfo.Name;
                _maintenance.GetRepairCost(RepairCost, RepairCostError, warbotInfo.Name);
                MainRepairButtonController.Init(0L);
            }
            
        }

        /// <summary>
        /// Errors are only logged; the repair button keeps showing the 0 set before the request.
        /// </summary>
        private void RepairCostError(string name, string error)
        {
            UnityEngine.Debug.Log("Name : " + name);
            UnityEngine.Debug.Log("Error : " + error);
        }

        

        /// <summary>
        /// Stores the cost for ClickRepair and shows the nanobot-only amount on the repair button.
        /// </summary>
        private void RepairCost(string name, RepairCostDTO repairCostDto) {
            UnityEngine.Debug.Log("Name : " + name);
            UnityEngine.Debug.Log("Repaircost : onlyNano := " + repairCostDto.OnlyNanoBotUnitsCost + " nano : " + repairCostDto.NanoBotUnitsCost + " + gas : " + repairCostDto.GasCost + " + ore : " + repairCostDto.OreCost + " nano + premium : " + repairCostDto.GoldCost);
            mRepairCostDto = repairCostDto;
            MainRepairButtonController.Init(repairCostDto.OnlyNanoBotUnitsCost);

        }

        private void ClickRepair()
        {
            if (mRepairCostDto == null)
            {
                return;
            }

            // A cost with zero gold, ore and gas opens no window, even when a nanobot cost is set.
            if (mRepairCostDto.GoldCost == 0 && mRepairCostDto.OreCost == 0 && mRepairCostDto.GasCost == 0)
            {
                return;
            }

                

            if (mRepairCostDto != null) {
                RepairWindowController.Init(mRepairCostDto);
            }
        }



        private void RepairBotError(string nameWarbot, string error)
        {
            UnityEngine.Debug.Log("WarBot : " + nameWarbot + " Error : " + error);
            MsgBox.ShowInfo("ERROR", MsgBoxButtons.OK);
        }

        
        

        /// <summary>
        /// Applies a finished repair locally. It sets the model and slot damage to 1, raises
        /// CurrentHp to Hp, refreshes the player stats and reevaluates which button is shown.
        /// </summary>
        private void OnRepairBot(string nameWarbot)
        {
            UnityEngine.Debug.Log("WarBot : " + nameWarbot + " Repair!");
            if (mSaveWarbot.GetComponentInChildren<ControllerDestroySystem>() != null)
            {
                mSaveWarbot.GetComponentInChildren<ControllerDestroySystem>().SetDamage(1f);
            }
            mSaveHangarSlot.SetDamage(1f);
            mSaveHangarSlot.WarbotInfo.CurrentHp = mSaveHangarSlot.WarbotInfo.Hp;
            mSaveHangarSlot.UpdateInfo(mSaveHangarSlot.WarbotInfo);

            MainPlayerStatsController.UpdateStats();

            GetRepairButton(mSaveHangarSlot.WarbotInfo);

            SendStatiscticRepair();
        }

        private void SendStatiscticRepair()
        {
            // Each cost component is logged as a string value under the RepairWarbot event.
            string eventKey = "RepairWarbot";
            Dictionary<string, string> eventtValues = new Dictionary<string, string>();
            eventtValues.Add("NanoBot", mRepairCostDto.NanoBotUnitsCost.ToString());
            eventtValues.Add("Gold", mRepairCostDto.GoldCost.ToString());
            eventtValues.Add("Gas", mRepairCostDto.GasCost.ToString());
            eventtValues.Add("Ore", mRepairCostDto.OreCost.ToString());
            Statistic.LogEvent(eventKey, eventtValues);
        }
    }
}
