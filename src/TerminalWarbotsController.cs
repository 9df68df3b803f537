/*
 * Drives the screen where a mission is briefed and warbots are assigned before launch.
 * HangarWarbotsController fills a UITable with one clickable prefab per warbot and maps each click
 * back to its Warbot for a callback. TerminalWarbotsController needs a logged-in game connection
 * in Start. It loads the mission type from TempStorage or a default, writes a localized brief,
 * sets up the slots with its callbacks and wires Accept and Cancel. A slot click saves the slot id
 * and opens WarbotSelection, and the chosen warbot is then put into that saved slot. Accept asks
 * BriefingService to start the mission and Cancel returns to the "Terminal" scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using UnityEngine;

public class HangarWarbotsController : MonoBehaviour
{

    public GameObject HangarWarbotPrefab;

    private UITable _grid;

    /// <summary>
    /// Keyed by the instantiated object so that OnHangarWarbotClick can find the warbot that was
    /// clicked.
    /// </summary>
    private Dictionary<GameObject, Warbot> _hangarWarbots = new Dictionary<GameObject, Warbot>();

    private Action<Warbot> _onSelectWarbot;

    public void Init(List<Warbot> warbots, Action<Warbot> selectWarbot)
    {
        Log.Debug("warbots count = '{0}'", warbots.Count);
        _onSelectWarbot = selectWarbot;
        _grid = GetComponent<UITable>();
        foreach (var warbot in warbots)
        {
            var hangarWarbotObj = Instantiate(HangarWarbotPrefab) as GameObject;
            hangarWarbotObj.name = "hwb #" + warbot.Name;
            _hangarWarbots.Add(hangarWarbotObj, warbot);
            // Local position and scale are read before reparenting and set again afterwards, so
            // the prefab's own values apply inside the grid instead of Unity adjusting them to
            // keep the world transform.
            var initLocalPos = hangarWarbotObj.transform.localPosition;
            var initLocalScale = hangarWarbotObj.transform.localScale;
            UIEventListener.Get(hangarWarbotObj).onClick = OnHangarWarbotClick;
            hangarWarbotObj.transform.parent = _grid.transform;
            hangarWarbotObj.transform.localPosition = initLocalPos;
            hangarWarbotObj.transform.localScale = initLocalScale;
        }

        // Asks the UITable to lay out the new children.
        _grid.repositionNow = true;
    }

    public void OnHangarWarbotClick(GameObject go)
    {
        Log.Debug("hangar warbot selected");
        if (_onSelectWarbot != null)
        {
            // go must be one of the objects created in Init, or the dictionary indexer throws
            // KeyNotFoundException.
            _onSelectWarbot(_hangarWarbots[go]);
        }
    }
}

public class TerminalWarbotsController : MonoBehaviour
{

    public WarbotSlotsController WarbotSlots;

    public WarbotSelectionController WarbotSelection;

    public UILabel MissionTitle;

    public UILabel MissionBrief;

    public GameObject AcceptButton;

    public GameObject CancelButton;

    private MissionTypeDTO _missionTypeDTO;

    private BriefingService   _briefSvc;

    private const int MaxSlotsCount = 1;

    private string _slotId;

    public void Start()
    {
        var conn = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        // Throwing here stops the rest of Start, so no slots or buttons are set up without a
        // logged-in connection.
        if (!conn.IsLogined) throw new SystemException("not logined");
        _briefSvc = conn.BriefingService;

        FillMissionTypeDTO();

        // Passes 1 as emptySlotsCount; the number of slots created is set by
        // WarbotSlotsController's own loops.
        WarbotSlots.Init(MaxSlotsCount, OnSelectWarbot, OnBuyWarbotSlot);

        var hangarWarbots = new List<Warbot>();

        ShowWarbotSlots();

        UIEventListener.Get(AcceptButton).onClick = (GameObject go) => StartMission();
        UIEventListener.Get(CancelButton).onClick = (GameObject go) => CancelMission();
    }

    private void FillMissionTypeDTO()
    {
        _missionTypeDTO = TempStorage.Get_MissionTypeDTO();
        // Falls back to a default mission type when TempStorage has none.
        if (_missionTypeDTO == null)
        {
            _missionTypeDTO = new MissionTypeDTO();
            _missionTypeDTO.Id = "Высадка";
            _missionTypeDTO.Kind = MissionTypeKind.ФАРМИНГОВАЯ;
        }
        var missionBrief = string.Empty;
        missionBrief += Localization.Localize("Task") + ": " + _missionTypeDTO.Kind + "\n";
        // MaxMissionDuration is read as seconds and shown in minutes; for example 5400 shows as
        // 90, and 150 shows as 2.5 because TotalMinutes is a double.
        missionBrief += Localization.Localize("Time") + ": " + TimeSpan.FromSeconds(_missionTypeDTO.MaxMissionDuration).TotalMinutes + " " +  Localization.Localize("min") + "\n";
        missionBrief += Localization.Localize("Region") + ": " + _missionTypeDTO.Region + "\n";
        missionBrief += Localization.Localize("Urbanization") + ": " + _missionTypeDTO.Urbanization;
        MissionBrief.text = missionBrief;
    }

    public void OnStartMission(CurrentMissionDTO startedMission)
    {
        // The mission id is saved in TempStorage before the "Battle" scene loads, so it outlives
        // the scene change.
        TempStorage.Put_MissionId(startedMission.MissionId);
        Application.LoadLevel("Battle");
    }

    public void OnMissionStartError(List<MissionRestriction> rests)
    {
        Log.Warn("can't start mission, restrictions = {0}", rests.Count);
    }

    public void StartMission()
    {
        Log.Debug("start mission");
        var newMissionDto = new NewMissionDTO();
        newMissionDto.MissionTypeId = _missionTypeDTO.Id;
        // The result arrives through callbacks: OnStartMission on success, and OnMissionStartError
        // with the restrictions that blocked it.
        _briefSvc.StartMission(newMissionDto, OnStartMission, OnMissionStartError);
    }

    public void CancelMission()
    {
        Log.Debug("cancel mission");
        // Drops the stored mission type, so the next briefing does not reuse it.
        TempStorage.Rem_MissionTypeDTO();
        Application.LoadLevel("Terminal");
    }

    public void ShowHangarWarbots()
    {
        Log.Debug("show warbot selection");
        // The selection callback is set each time before showing, so the choice always comes back
        // to this controller.
        WarbotSelection.OnSelectWarbot = OnHangarWarbotSelected;
        WarbotSelection.Show();
    }

    public void ShowWarbotSlots()
    {
    }

    public void OnBuyWarbotSlot(string slotId)
    {
        Log.Debug("buy in '{0}'", slotId);
        // A bought slot is turned into an empty slot that can then be clicked to pick a warbot.
        WarbotSlots.SetEmptyWarbotSlot(slotId);
    }

    public void OnSelectWarbot(string slotId)
    {
        Log.Debug("select in '{0}'", slotId);
        // OnHangarWarbotSelected relies on _slotId to know which slot the warbot chosen later
        // belongs in.
        _slotId = slotId;
        ShowHangarWarbots();
    }

    public void OnHangarWarbotSelected(WarbotComplexInfo warbot)
    {
        Log.Debug("hangar warbot selected");
        WarbotSlots.SetWarbotSlot(_slotId, warbot);
        ShowWarbotSlots();
    }

}
