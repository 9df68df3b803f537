using System;
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using System.Linq;
using Net.Galreto.Warbots.Server.Connection;

/// <summary>
/// PvP Сервис, говорит что на клиенте можно находиться всегда
/// </summary>
public class PvPManager : MonoBehaviour
{
    /// <summary>
    /// Состояние PvP
    /// </summary>
    public enum StatePvPManager
    {
        None = 0,   // ничего
        Search,     // поиск игры
        FindAndAccept, // нашлась игра, запрашиваем подтверждение
        WaitAllUser // ждем наших и чужих
    }
    /// <summary>
    /// Until Reset clears this flag, UpdateInformation returns at once on every tick, so Init alone
    /// never starts the manager.
    /// </summary>
    private bool IsNewGame;                  // Создать новую игру?
    private bool IsInit;                     // Синхронизация произошла?
    private bool IsActiveWindow;             // Загрузить и конфигурировать окно?
    private bool IsCreateWindow;             // Окно создано?
    private string NameLevel;                // имя уровня
    private bool LoadPanelAndBeginWork;      // загружать уровень и не начинать работу менеджера
    private int CountTimeToPvP;              // сколько осталось времени
    private PvPService _PvPService;             // Реализация PvPService

    private List<InviteToParty> mvInviteToParty;    // список приглашений в группу (на игру)
    private InviteToParty mCurrentParty;            // текущая группа (игра)
    public StatePvPManager mStatePvPManager;        // состояние PVP, если необходимо

    // сохраняем последнюю версию PvPDTO
    public NewPvPDTO SaveNewPvPDTO { get; set; }

    public Action<InviteToParty, StatePvPManager> OnShowWindow;    // показать окно подтверждения игры
    public Action OnDeleteWindow;                                   // удалить окно
    public Action<NewPvPDTO> OnUpdateArenaWindow;                   // позвать обновление окна

    private Action OnActionFindBattleDone;	// необходимо уведомить при находке игры
    public Action OnRejectFindBattleDone;	// необходимо уведомить при находке игры

    /// <summary>
    /// Инициализация менеджера
    /// </summary>
    public void Init()
    {
        IsNewGame = true;
        IsInit = false;
        IsActiveWindow = false;
        IsCreateWindow = false;

        // Polls twice a second by method name, so renaming UpdateInformation silently stops all
        // PvP state handling.
        InvokeRepeating("UpdateInformation", 0.0f, 0.5f);

        // сброс PvP
        mvInviteToParty = new List<InviteToParty>();
        mStatePvPManager = StatePvPManager.None;
        SaveNewPvPDTO = null;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Взять информацию из состояния PVP
    /// </summary>
    /// <param name="mvPvPState"></param>
    private void UpdateStatePVP(List<PvPState> mvPvPState)
    {
        // The DTO is rebuilt from scratch on each state response; the previous SaveNewPvPDTO is
        // discarded, not merged.
        SaveNewPvPDTO = new NewPvPDTO();
        SaveNewPvPDTO.BotsToPlay = new List<GlobalBotInfo>();  // сбрасываем ботов
        SaveNewPvPDTO.Impacts = new List<ImpactInfoDTO>();  // сбрасываем импакты
        SaveNewPvPDTO.Modes = new HashSet<PvPBattleMode?>();

        foreach(PvPState state in mvPvPState)
        {
            bool IsExist = false;
            IsExist = false;
            // Nullable modes are compared by both value and HasValue, so a null mode and mode 0
            // count as different; later states with an already seen mode are skipped entirely.
            foreach (PvPBattleMode? mode in SaveNewPvPDTO.Modes)
            {
                if (mode.GetValueOrDefault() == state.Mode.GetValueOrDefault() && mode.HasValue == state.Mode.HasValue)
                {
                    IsExist = true;
                    break;
                }
            }
            if (IsExist)
            {
                continue;
            }
                
            SaveNewPvPDTO.Modes.Add(state.Mode);
            // братие - берем первую пачку ботов
            if (SaveNewPvPDTO.BotsToPlay.Count <= 0)
            {
                foreach (GlobalBotInfo ginfo in state.Bots)
                {
                    if (ginfo == null)
                    {
                        continue;
                    }
                    GlobalBotInfo ginfo1 = new GlobalBotInfo();
                    ginfo1.BotName = ginfo.BotName;
                    ginfo1.OwnerAccountId = ginfo.OwnerAccountId;
                    SaveNewPvPDTO.BotsToPlay.Add(ginfo1);
                }
            }
            // братие - берем первую пачку импакта
            if (SaveNewPvPDTO.Impacts.Count <= 0 && state.Impacts != null)
            {
                foreach (ImpactInfoDTO dto in state.Impacts)
                {
                    if (dto == null)
                    {
                        continue;
                    }
                    ImpactInfoDTO dto1 = new ImpactInfoDTO();
                    dto1.ImpactId = dto.ImpactId;
                    dto1.Amount = dto.Amount;
                    SaveNewPvPDTO.Impacts.Add(dto1);
                }
            }
        }
        // With no bots collected, ReactivePVP drops the state to None instead of resuming search.
        ReactivePVP();
    }

    /// <summary>
    /// Сбросить pvp информацию, иначе будет выполнена перезагрузка PvP
    /// </summary>
    public void Reset()
    {
        IsNewGame = false;
        IsInit = false;
    }

    /// <summary>
    /// Содержит работу и описание работы игры
    /// </summary>
    private void UpdateInformation()
    {
        if (IsNewGame)
        {   // установка начальных данных
            return;
        }

        // ждем соединения 
        if (!IsInit)
        {
            Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
            if (!connection.IsLogined)
            {
                return;
            }

            IsInit = true;
            _PvPService = connection.PvPService;

            // и запрашиваем состояние
            _PvPService.GetPvPState();
            // The response handler is assigned after the request is sent, so a response delivered
            // synchronously inside GetPvPState would be missed.
            _PvPService.OnPvPStateResponde = UpdateStatePVP;
            return;
        }

        // нужно загрузить окно
        if (NameLevel != Application.loadedLevelName && mStatePvPManager != StatePvPManager.None)
        {
            NameLevel = Application.loadedLevelName;
            IsActiveWindow = false;
            IsCreateWindow = true;
            Application.LoadLevelAdditive("ArenaPanel");
            return;
        }

        // ищем в окне поиска
        if (mStatePvPManager == StatePvPManager.Search && mvInviteToParty.Count > 0)
        {
            Debug.Log("Search");
            mCurrentParty = mvInviteToParty[0];
            // Timestamps are in milliseconds, so an invite with under 500 ms left is dropped and
            // the next one is tried by recursing on the remaining list.
            if (GetTimeToPvPAccept() < 500)
            {   // время вышло
                mvInviteToParty.Remove(mCurrentParty);
                // Recursion depth is bounded by the invite count, since each call removes one
                // invite.
                UpdateInformation();
                return;
            }
            mStatePvPManager = StatePvPManager.FindAndAccept;

            NewSoundManager.SoundsManager.Instance.AddSound(Net.Galreto.Warbots.Context.ServiceGO, "BUTTON_SOUND_ID_43", 0, 1f);
            // удаляем просмотр окна
            DeleteWindow();
            // Создаем новое
            CreateWindow();
        }
        else if (mStatePvPManager == StatePvPManager.FindAndAccept)
        {
            // If the accept window runs out while waiting for the player, the manager falls back
            // to searching; the expired party stays in the list and is removed on the next tick.
            if (GetTimeToPvPAccept() < 500)
            {
                mStatePvPManager = StatePvPManager.Search;
                // удаляем просмотр окна
                DeleteWindow();
                // Создаем новое
                CreateWindow();
            }
        }
    }

    /// <summary>
    /// Добавить приглашение в группу (на игру)
    /// </summary>
    /// <param name="party"></param>
    public void AddInviteToParty(InviteToParty party)
    {
        mvInviteToParty.Add(party);
    }

    /// <summary>
    /// Отменить текущую игру
    /// </summary>
    public void CancelPVP()
    {
        // SaveNewPvPDTO must be non-null here, or clearing its bots throws after the server was
        // already told to reject.
        _PvPService.RejectFindBattle();
        mvInviteToParty.Clear();
        SaveNewPvPDTO.BotsToPlay.Clear();
        mStatePvPManager = StatePvPManager.None;
        // удаляем просмотр окна
        DeleteWindow();
    }
    /// <summary>
    /// Делаем PvP снова активным
    /// </summary>
    public void ReactivePVP()
    {
        // SaveNewPvPDTO must be set before this is called; an empty bot list means there is
        // nothing to search with.
        if (SaveNewPvPDTO.BotsToPlay.Count <= 0)
        {
            mStatePvPManager = StatePvPManager.None;
            // удаляем просмотр окна
            DeleteWindow();
            return;
        }
        _PvPService.OnAddNewParty = AddInviteToParty;
        _PvPService.OnBattleStarted = OnBattleStarted;
        mStatePvPManager = StatePvPManager.Search;
        if (OnUpdateArenaWindow != null)
        {
            OnUpdateArenaWindow(SaveNewPvPDTO);
        }
    }
    
    /// <summary>
    /// Ищем арену
    /// </summary>
    /// <param name="pvPdto"></param>
    public void SearchPVP(NewPvPDTO pvPdto, Action actionFindBattleDone)
    {
        OnActionFindBattleDone = actionFindBattleDone;
        SaveNewPvPDTO = pvPdto;

        // подключение не получилось
        Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        // If not logged in, the callback and DTO are stored but no search starts and the state is
        // left unchanged.
        if (!connection.IsLogined)
        {
            return;
        }
        mStatePvPManager = StatePvPManager.None;

        _PvPService = connection.PvPService;
        _PvPService.FindBattle(pvPdto, BattleFindError,  BattleFindDone);
    }

    /// <summary>
    /// Уведомление об норамльном находке игры
    /// </summary>
    private void BattleFindDone()
    {
        _PvPService.OnAddNewParty = AddInviteToParty;
        _PvPService.OnBattleStarted = OnBattleStarted;
        // Clearing the stored scene name forces the next tick to load the arena panel even in the
        // current scene.
        NameLevel = string.Empty;
        mStatePvPManager = StatePvPManager.Search;
        if (OnActionFindBattleDone != null)
        {
            OnActionFindBattleDone();
        }
    }

    /// <summary>
    /// Уведомление об ошибке во время поиска
    /// </summary>
    /// <param name="error"></param>
    private void BattleFindError(string error)
    {
        // The error code from the server becomes part of the localization key, e.g. "MESSAGE_PVP_"
        // followed by the code.
        MsgBox.ShowInfo(Localization.Localize("MESSAGE_PVP_" + error), MsgBoxButtons.OK, null);
        SaveNewPvPDTO = null;
    }

    /// <summary>
    /// Уведомление об запуске игры
    /// </summary>
    /// <param name="missionId"></param>
    /// <param name="missionTypeDto"></param>
    private void OnBattleStarted(long missionId, MissionTypeDTO missionTypeDto)
    {
        // удаляем просмотр окна
        DeleteWindow();
        mStatePvPManager = StatePvPManager.None;
        // State is cleared before the scene change so the new scene does not reopen the arena
        // window.
        SaveNewPvPDTO = null;

        TempStorage.Put_MissionId(missionId);
        TempStorage.Put_MissionTypeDTO(missionTypeDto);
        Application.LoadLevel("Battle");
    }

    /// <summary>
    /// Подтвержнить новую игру ARENA
    /// </summary>
    public void AcceptPVP()
    {
        _PvPService.Accept(mCurrentParty);
        // All pending invites are dropped once one is accepted, not just the current one.
        mvInviteToParty.Clear();
        mStatePvPManager = StatePvPManager.WaitAllUser;
        // удаляем просмотр окна
        DeleteWindow();
        // Создаем новое
        CreateWindow();
    }

    /// <summary>
    /// Отменить ARENA
    /// </summary>
    public void RejectPVP()
    {
        _PvPService.Reject(mCurrentParty);
        mvInviteToParty.Remove(mCurrentParty);
        mStatePvPManager = StatePvPManager.Search;
        // State is requested again so the bot and mode list is rebuilt after a decline.
        _PvPService.GetPvPState();
        // удаляем просмотр окна
        DeleteWindow();

        if (OnRejectFindBattleDone != null)
        {
            OnRejectFindBattleDone();
        }
    }

    /// <summary>
    /// Установить что можно пытатся создать окно для показа
    /// </summary>
    public void ActiveWindow()
    {
        IsActiveWindow = true;
        // Создаем новое
        CreateWindow();
    }

    /// <summary>
    /// Удалить окно
    /// </summary>
    private void DeleteWindow()
    {
        if (OnDeleteWindow != null)
        {
            OnDeleteWindow();
        }
    }

    /// <summary>
    /// Создать окно
    /// </summary>
    private void CreateWindow()
    {
        // The window appears only after the arena panel has called ActiveWindow and PvP is in an
        // active state.
        if (!IsActiveWindow || mStatePvPManager == StatePvPManager.None)
        {
            return;
        }
        if (OnShowWindow != null)
        {
            OnShowWindow(mCurrentParty, mStatePvPManager);
        }
    }

    /// <summary>
    /// Время до конца подтверждения
    /// </summary>
    /// <returns>время в миллисекундах UTC</returns>
    private long GetTimeToPvPAccept()
    {
        long timeOutUTC = mCurrentParty.TimeOut;
        long currUtcTime = DateTime.UtcNow.ToUnixTime();
        // Returns milliseconds left before the party times out; negative once it has expired.
        // mCurrentParty must be set.
        return timeOutUTC - currUtcTime;
    }
}
