/*
 * Runs the rating screen. It switches between an arena tab and a player rating tab, loads data
 * through the game connection's services and passes it to ArenaController and
 * PlayerRatingController. Start wires everything and sends requests whose callbacks fill lists and
 * forward them. If the connection is not logged in, Start returns early and IsInit stays false, so
 * Update does nothing. Once started, Update asks for online player counts every five seconds, and
 * PlayerRatingController calls back into GetNearAccount and UpdateTopPvEAccounts when its top
 * button is clicked.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server.Service;
using UnityEngine;

public class RatingMainController : MonoBehaviour {
    public GameObject ArenaButton;
    public GameObject PlayersRatingButton;

    public PlayerRatingController PlayerRatingController;
    public ArenaController ArenaController;

    private List<GameObject> mvButton;

    public GameObject PlayersRatingPanel;
    public GameObject ArenaPanel;

    public UILabel StateOnlineRating;

    private Connection _connection;
    private OtherService _otherService;
    private HangarService _hangarService;
    private WarehouseService _warehouseService;
    List<WarbotAccountPvPInfoDTO> mvTopPvEAccounts;

    List<Warbot> mvWarbot;
    List<WarbotInfo> mvWarbotInfo;

    private List<WarehouseItem> mvWarehouesItems;

    private  bool IsInit;
    private float mTimeToUpdate;

    void Start() {
        _connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        if (!_connection.IsLogined) {
            Debug.Log("isNotLoging");
            return;
        }
            _otherService = _connection.OtherService;
        _hangarService = _connection.HangarService;
        _warehouseService = _connection.WarehouseService;

        mvButton = new List<GameObject>();
        mvButton.Add(ArenaButton);
        mvButton.Add(PlayersRatingButton);


        foreach (var Button in mvButton) {
            UIEventListener.Get(Button).onClick = OnClickFolderButton;
        }

        // PlayerRatingController is initialised before any account request, since the callbacks
        // below fill its table.
        PlayerRatingController.Init(this);
        // ArenaController is made active before its Init and before the arena tab is selected.
        if (!ArenaController.gameObject.activeSelf) {
            ArenaController.gameObject.SetActive(true);
        }
        ArenaController.Init();
        OnClickFolderButton(ArenaButton);

        // Each request passes a callback that stores the result and forwards it to the matching
        // controller.
        GetNearAccount();
        UpdateWarBotsInfo();
        UpdateImpacts();

        IsInit = true;
        // Starting at the five-second threshold makes the first Update request the online counts
        // straight away.
        mTimeToUpdate = 5.0f;
    }

    private void UpdateImpacts() {
        // The list is reset before the request, so the callback appends to an empty list.
        mvWarehouesItems = new List<WarehouseItem>();
        Debug.Log("Loading Warehouse Arena");
        _warehouseService.GetImpacts(OnImpactsReceived);
    }

    private void OnImpactsReceived(List<WarehouseItem> impacts) {
        mvWarehouesItems.AddRange(impacts);
        ArenaController.AddNewWarehouseItem(mvWarehouesItems);
    }

    private void UpdateWarBotsInfo() {
        mvWarbot = new List<Warbot>();
        mvWarbotInfo = new List<WarbotInfo>();
        Debug.Log("Loading Warbots");
        _hangarService.GetHangarInfo(GetHangarInfo);
    }

    private void GetHangarInfo(int arg1, List<Warbot> warbots, List<WarbotInfo> warbotsInfo) {
        mvWarbot.AddRange(warbots);
        mvWarbotInfo.AddRange(warbotsInfo);
        Debug.Log("Loading warbots and warbotsInfo End");

        SortWarbots();

        ArenaController.AddNewWarbotsInfo(mvWarbot, mvWarbotInfo);
    }

    /// <summary>
    /// Reorders both lists in step: ready warbots come first, then those without a chassis module,
    /// then those under construction, with the received order kept inside each group. The chassis
    /// check comes first, so a warbot lacking a chassis counts as inactive even while under
    /// construction. Each info is paired with the first warbot of the same name, so the two lists
    /// stay aligned by index.
    /// </summary>
    public void SortWarbots() {
        List<WarbotInfo> ReadyWarbotsInfo = new List<WarbotInfo>();
        List<WarbotInfo> NoActiveWarbotsInfo = new List<WarbotInfo>();
        List<WarbotInfo> UnderConstructionWarbotsInfo = new List<WarbotInfo>();

        List<Warbot> ReadyWarbots = new List<Warbot>();
        List<Warbot> NoActiveWarbots = new List<Warbot>();
        List<Warbot> UnderConstructionWarbots = new List<Warbot>();

        foreach (WarbotInfo warbotInfo in  mvWarbotInfo) {
            Warbot CurrentrWarbot = mvWarbot.Find(p => p.Name == warbotInfo.Name);
            if (CurrentrWarbot.ChasisModuleInstance == null) {
                NoActiveWarbotsInfo.Add(warbotInfo);
                NoActiveWarbots.Add(CurrentrWarbot);
            } else if (warbotInfo.Status == WarbotStatus.UNDER_CONSTRUCTION) {
                UnderConstructionWarbotsInfo.Add(warbotInfo);
                UnderConstructionWarbots.Add(CurrentrWarbot);
            } else {
                ReadyWarbotsInfo.Add(warbotInfo);
                ReadyWarbots.Add(CurrentrWarbot);
            }
        }

        mvWarbotInfo.Clear();
        mvWarbot.Clear();

        mvWarbotInfo.AddRange(ReadyWarbotsInfo);
        mvWarbotInfo.AddRange(NoActiveWarbotsInfo);
        mvWarbotInfo.AddRange(UnderConstructionWarbotsInfo);

        mvWarbot.AddRange(ReadyWarbots);
        mvWarbot.AddRange(NoActiveWarbots);
        mvWarbot.AddRange(UnderConstructionWarbots);
    }

    public void GetNearAccount() {
        _otherService.GetNearPvP(PlayerContext.Account.Id.Value, 3, NearPVEPlayers);
    }

    /// <summary>
    /// Near-player results are built at once through ViewAllACcount, so Find can scroll to the
    /// player's row right away.
    /// </summary>
    private void NearPVEPlayers(List<WarbotAccountPvPInfoDTO> warbotAccountDtos) {
        mvTopPvEAccounts = new List<WarbotAccountPvPInfoDTO>();
        mvTopPvEAccounts.AddRange(warbotAccountDtos);
        PlayerRatingController.UpdateInformationTopPvEAccounts(mvTopPvEAccounts);
        PlayerRatingController.ViewAllACcount(mvTopPvEAccounts);

        PlayerRatingController.Find(PlayerContext.Account.Id.Value);
    }

    public void UpdateTopPvEAccounts() {
        _otherService.GetTopPvP(OnGetTopPvEAccounts);
    }

    /// <summary>
    /// The top list is built over frames through ViewAccounts, and no row is searched for.
    /// </summary>
    private void OnGetTopPvEAccounts(List<WarbotAccountPvPInfoDTO> warbotAccountDtos) {
        mvTopPvEAccounts = new List<WarbotAccountPvPInfoDTO>();
        mvTopPvEAccounts.AddRange(warbotAccountDtos);
        PlayerRatingController.UpdateInformationTopPvEAccounts(mvTopPvEAccounts);
        PlayerRatingController.ViewAccounts(mvTopPvEAccounts);
    }

    void Update() {
        if (!IsInit) {
            return;
        }

        mTimeToUpdate += Time.deltaTime;
        // Polls every five seconds of accumulated frame time; the counter restarts at zero rather
        // than keeping the overshoot.
        if (mTimeToUpdate >= 5.0f) {
            mTimeToUpdate = 0.0f;
            _otherService.GetOnlinePlayers(UpdateOnlinePlayers);
        }
            
    }

    private void UpdateOnlinePlayers(long onlinePlayers, long pvp) {
        // Uses bracketed hex colour tags as label markup: the localized captions show in one
        // colour and the counts in white, as in "ONLINE: 120, PVP: 8".
        StateOnlineRating.text = "[4dab9b]" + Localization.Localize("ONLINE") + ": ";
        StateOnlineRating.text += "[ffffff]" + onlinePlayers + ", ";
        StateOnlineRating.text += "[4dab9b]" + Localization.Localize("PVP") + ": ";
        StateOnlineRating.text += "[ffffff]" + pvp;
    }

    /// <summary>
    /// Gives the clicked tab the selected sprite and every other tab the normal one, then shows the
    /// matching panel. Opening the player rating tab also scrolls to the current player's row.
    /// </summary>
    private void OnClickFolderButton(GameObject go) {
        foreach (var Button in mvButton) {
            Button.GetComponent<WBUIImageButton>().normalSprite = (Button == go ? "body_name2_01" : "body_name2_00");
            Button.GetComponent<WBUIImageButton>().target.spriteName = Button.GetComponent<WBUIImageButton>().normalSprite;
        }

        if (go == PlayersRatingButton) {
            NGUITools.SetActiveSelf(PlayersRatingPanel, true);
            NGUITools.SetActiveSelf(ArenaPanel, false);

            PlayerRatingController.Find(PlayerContext.Account.Id.Value);
        } else if (go == ArenaButton) {
            NGUITools.SetActiveSelf(PlayersRatingPanel, false);
            NGUITools.SetActiveSelf(ArenaPanel, true);
        }
    }
}
