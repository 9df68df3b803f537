/*
 * Builds the mission result screen from a result the server sends back. Start wires the close
 * button, gets the mission and terminal services from the game connection, and requests the result
 * only if MissionResults.MissionId is set. OnMissionResultReceived fills the detail table, picks
 * this player's drop box and account result, queues the rewards as warehouse items, sets up the
 * star bonuses and starts the star animation chain, then fills the labels. Update moves one queued
 * item into WbPanel per frame. EndAnimationStar moves the animation on to the next earned star.
 */
using UnityEngine;
using System;
using Net.Galreto.Warbots.Server;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Mission;

public class MissionResultController : MonoBehaviour
{
    public GameObject BackgroundForPanel;
	
	public PreafabStarController[] Stars;
    /// <summary>
    /// Index of the star currently animating; EndAnimationStar advances it.
    /// </summary>
    public int CurIndexStar;
    /// <summary>
    /// Replaced by the number of stars earned once the result arrives.
    /// </summary>
    public int MaxStar = 3;

    public UILabel MissionResultTitle;
    public UILabel BonusLabel;

    public WBPanel WbPanel;

    public GameObject Prefab;

    public GameObject ButtonClose;

    /// <summary>
    /// Queue that Update drains. It stays null until a result arrives, so Update does nothing
    /// before that.
    /// </summary>
    private List<WarehouseItem> LoadingWarehouseItems;

    public UITable BasePointForMissionDetail;

    public GameObject PrefabTitleAndText;
    public GameObject PrefabTitleAndResources;

    private MissionService _missions;
    private TerminalService _terminal;
    /// <summary>
    /// This field and dropBox are chosen in OnMissionResultReceived and then read by
    /// SetObtainedResources and SetInformationForMission.
    /// </summary>
    private MissionAccountResult missionAccountResult;
    private DropBox dropBox;

    public UILabel MissionOre;
    public UILabel MissionGas;
    public UILabel MissionEnemy;
    public UILabel MissionBuilding;
    public UILabel MissionSecrets;
    public UILabel MissionHarvaster;

    public void Start()
    {
		BackgroundForPanel.GetComponent<CustomStretch>().Update();

        UIEventListener.Get(ButtonClose).onClick = OnClickCloseButton;

        _missions = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).MissionService;
        _terminal = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).TerminalService;
        // Without a mission id, no request is sent and the screen keeps its empty state.
        if (MissionResults.MissionId.HasValue)
        {
            _missions.GetMissionResult(MissionResults.MissionId.Value, OnMissionResultReceived);
        }
    }

    private void OnMissionResultReceived(MissionResult missionResult, List<DropBox> dropBoxs)
    {
        string description = MissionDesctiptions.GetMissionDescription(missionResult.MissionTypeId);
        string objective = MissionDesctiptions.GetMissionObjectives(missionResult.MissionTypeId);
        int ore = 0;
        int gas = 0;

        // Ore and gas stay 0 when the type info or either amount is missing. Present values are
        // cast to int before they are shown.
        if (missionResult.MissionTypeInfo != null)
        {
            if (missionResult.MissionTypeInfo.CompleteResult.Ore.HasValue)
            {
                ore = (int)missionResult.MissionTypeInfo.CompleteResult.Ore.Value;
            }
            if (missionResult.MissionTypeInfo.CompleteResult.Gas.HasValue)
            {
                gas = (int)missionResult.MissionTypeInfo.CompleteResult.Gas.Value;
            }
        }

        GameObject p1 = NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndText);
        p1.name = "1";
        p1.GetComponent<PrefabTitleAndText>().Init(Localization.Localize("OBJECTIVE_MISSION"), objective);

        GameObject p2 = NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndResources);
        p2.name = "2";
        p2.GetComponent<PrefabTitleAndResources>().Init(Localization.Localize("RESOURCES_MISSION"), ore.ToString(), gas.ToString());

        GameObject p3 = NGUITools.AddChild(BasePointForMissionDetail.gameObject, PrefabTitleAndText);
        p3.name = "3";
        p3.GetComponent<PrefabTitleAndText>().Init(Localization.Localize("DESCRIPTION_MISSION"), description);

        // Lays out the three rows just added.
        BasePointForMissionDetail.repositionNow = true;
        BasePointForMissionDetail.Reposition();

		LoadingWarehouseItems = new List<WarehouseItem>();

        // Only the first drop box whose account id matches the player is kept.
        foreach (var d in dropBoxs)
        {
            if (d.AcountId == PlayerContext.Account.Id)
            {
                dropBox = d;
                break;
            }
        }

        foreach (var warehouseBox in dropBox.mvWarehouseBoxes)
        {
            // A box with no modules, impacts or premium entries that is also not locked adds
            // nothing. Premium entries only affect this check and are never queued themselves.
            if (
                warehouseBox.Modules.Count <= 0
                && warehouseBox.Impacts.Count <= 0
                 && warehouseBox.Premium.Count <= 0
                 && !warehouseBox.Box.Locked
            )
            {
                continue;
            }

            // Impacts are merged by id across every box. If an impact with the same id is already
            // queued, its Count grows instead of a new item being added. For example, id "a" with
            // count 2 and then "a" with count 3 gives one item with Count 5.
            foreach (var impact in warehouseBox.Impacts)
            {
                WarehouseItem item = new WarehouseItem();
                item.Id = impact.id;
                item.Count = (int)impact.count;
                item.ModuleId = impact.id;
                item.IsImpact = true;
                item.Instance = impact;

                bool isLoadingThis = false;
                foreach (var loading in LoadingWarehouseItems)
                {
                    if (loading.IsImpact)
                    {
                        if (loading.Id == impact.id)
                        {
                            loading.Count += (int)impact.count;
                            isLoadingThis = true;
                        }
                    }
                }

                if (!isLoadingThis)
                {
                    LoadingWarehouseItems.Add(item);
                }
            }

            // Each module becomes its own item, with no merging.
            foreach (var module in warehouseBox.Modules)
            {
                WarehouseItem item = new WarehouseItem();
                item.Id = module.InstanceId;
                item.ModuleId = module.moduleId;
                item.Instance = module;
                LoadingWarehouseItems.Add(item);
            }

            // A locked box is queued as one item. Its Id is the box type as text and its ModuleId
            // is "BOX".
            if (warehouseBox.Box.Locked)
            {
                WarehouseItem item = new WarehouseItem();
                item.Id = "" + warehouseBox.Box.Type;
                item.ModuleId = "BOX";
                item.IsBox = true;
                item.Instance = warehouseBox;
                LoadingWarehouseItems.Add(item);
            }
        }

        foreach (var accountRes in missionResult.AccountResults)
        {
            if (accountRes.AccountId == PlayerContext.Account.Id)
            {
                missionAccountResult = accountRes;
                break;
            }
        }
		
        // The callbacks are set before any star animates, so each finished animation can start the
        // next.
        foreach (var star in Stars)
        {
            star.ScaleAnimationController.OnActionEndAnimation = EndAnimationStar;
        }
		// Each label shows Rate times the star's coefficient, cast to int; Rate 100 and
		// coefficient 0.25 show "+25". Passing false keeps the star graphic hidden until it is
		// animated or shown by EndAnimation.
		Stars[0].Init(false, (int)(missionResult.MissionTypeInfo.Rate * missionResult.Star1coef));
        Stars[1].Init(false, (int)(missionResult.MissionTypeInfo.Rate * missionResult.Star2coef));
        Stars[2].Init(false, (int)(missionResult.MissionTypeInfo.Rate * missionResult.Star3coef));
		
        //запустим анимацию лазеров только когда соло а не когда рейт
        if (!MissionResults.IsAdditive)
        {
            // When Stars is 2, star 0 animates first. Its end raises CurIndexStar to 1, which is
            // below 2, so star 1 animates. Its end raises CurIndexStar to 2 and the chain stops.
            // When Stars is 0, no star animates.
            CurIndexStar = 0;
            MaxStar = missionResult.Stars;
            if (MaxStar > 0)
            {
                Stars[0].StarAnimation();
            }
        }
        else
        {
            // Earned stars appear at full size without animating. CurIndexStar starts at MaxStar,
            // so EndAnimationStar starts nothing more.
            MaxStar = missionResult.Stars;
            CurIndexStar = MaxStar;
            if (MaxStar >= 1)
            {
                Stars[0].EndAnimation();
            }
            if (MaxStar >= 2)
            {
                Stars[1].EndAnimation();
            }
            if (MaxStar >= 3)
            {
                Stars[2].EndAnimation();
            }
        }
        Debug.Log("maxstar := "+MaxStar);

        // The panel is reset in this same call, before Update starts adding the queued items.
        WbPanel.Clear();
        WbPanel.Init();

        // These calls rely on dropBox and missionAccountResult, which were chosen above.
        SetObtainedResources();
        SetInformationForMission();
        SetMissionResultTitle(missionResult.Completed);
        SetBonusCount(missionResult);
    }

    void OnClickCloseButton(GameObject go)
    {
        // The additive screen was loaded on top of another scene, so only this object is
        // destroyed. Otherwise the Terminal scene is loaded.
        if (MissionResults.IsAdditive)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Application.LoadLevel("Terminal");
        }
    }

    /// <summary>
    /// Runs when a star finishes animating. It moves to the next index and starts that star while
    /// the index is still below MaxStar.
    /// </summary>
    private void EndAnimationStar()
    {
        CurIndexStar++;
        if (CurIndexStar >= MaxStar)
            return;
        Stars[CurIndexStar].StarAnimation();
    }

    void OnBack(GameObject go)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Each frame with items left, it repositions the panel, creates one Prefab at half scale,
    /// initialises its ModuleInfo with the first queued item, hands it to WbPanel and removes that
    /// item from the queue.
    /// </summary>
    private void Update()
    {
		if(LoadingWarehouseItems == null)
			return;
		if (LoadingWarehouseItems.Count > 0)
        {
            WbPanel.Reposition();
            GameObject newWarehouseItem = NGUITools.AddChild(WbPanel.gameObject, Prefab);
            WarehouseItem warehouseItem = LoadingWarehouseItems[0];

            newWarehouseItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			
			newWarehouseItem.GetComponent<ModuleInfo>().Init(warehouseItem, false);

            WbPanel.AddChild(newWarehouseItem);   
            LoadingWarehouseItems.Remove(warehouseItem);
        }
    }

    void SetMissionResultTitle(bool missionComplete)
    {
        string missionResultText = string.Empty;

        if (missionComplete)
        {
            // In NGUI labels, "[00ffee]" starts a colour and "[-]" returns to the previous one.
            missionResultText = "[00ffee]" + Localization.Localize("MISSION_COMPLETED") + "[-]";
        }
        else
        {
            missionResultText = "[ff0000]" + Localization.Localize("MISSION_FAILED") + "[-]";
        }

        MissionResultTitle.text = missionResultText;
    }

    void SetBonusCount(MissionResult missionResult)
    {
        float BonusCount = 0;

        // The bonus adds up star by star. With Stars 2, Rate 100 and coefficients 0.1 and 0.2, it
        // is 10 + 20 = 30. The float is shown without truncation, unlike the star labels.
        if (missionResult.Stars >= 1)
        {
            BonusCount += missionResult.MissionTypeInfo.Rate * missionResult.Star1coef;
        }

        if (missionResult.Stars >= 2)
        {
            BonusCount += missionResult.MissionTypeInfo.Rate * missionResult.Star2coef;
        }

        if (missionResult.Stars >= 3)
        {
            BonusCount += missionResult.MissionTypeInfo.Rate * missionResult.Star3coef;
        }

        BonusLabel.text = "[00ffee]" + Localization.Localize("MISSION_BONUS_COUNT") + "[ffffff] " + BonusCount;
    }

    void SetObtainedResources()
    {
        // Net resources are mined plus bonus minus spent, plus each drop box's own amount. Mined
        // 500, bonus 100, spent 200 and one box with 50 give 450.
        long ore = missionAccountResult.MinedOre + missionAccountResult.BonusOre - missionAccountResult.SpentOre;
        long gas = missionAccountResult.MinedGas + missionAccountResult.BonusGas - missionAccountResult.SpentGas;

        foreach (var warehouseBox in dropBox.mvWarehouseBoxes)
        {
            ore += warehouseBox.Box.Ore;
            gas += warehouseBox.Box.Gas;
        }

        MissionOre.text = ore.ToString();
        MissionGas.text = gas.ToString();
    }

    void SetInformationForMission()
    {
        var appethKills = missionAccountResult.AborigineKills; //Убийство ботов
        var myWarbotInEndMission = missionAccountResult.WarbotKills; //Убийство вархетов

        // Counts every aborigine kill plus one for each warbot kill whose owner is not this
        // player. The count is displayed only when Statistics is null.
        int imKillYou = 0;
        foreach (MissionAborigineKillResult killedAbo in appethKills)
        {
            imKillYou += killedAbo.Count;
        }

        foreach (MissionWarbotKillResult myWarbot in myWarbotInEndMission)
        {
            if (myWarbot.OwnerAccountId != PlayerContext.Account.Id)
                imKillYou++;
        }


        if (missionAccountResult.Statistics == null)
        {
            MissionEnemy.text = "" + imKillYou + "/" + imKillYou;
            MissionBuilding.text = "-/-";
            MissionSecrets.text = "-/-";
            MissionHarvaster.text = "-/-";
        }
        else
        {
            // With statistics present, each label shows an achieved count over the available
            // total.
            MissionEnemy.text = "" + missionAccountResult.Statistics.KilledAbo + "/" + missionAccountResult.Statistics.SpawnedAbo;
            MissionBuilding.text = "" + missionAccountResult.Statistics.DestroyedBuildings + "/" + missionAccountResult.Statistics.CreatedBuildings;
            MissionSecrets.text = "" + missionAccountResult.Statistics.CollectedStaticBonusBoxes + "/" + missionAccountResult.Statistics.SpawnedStaticBonusBoxes;
            MissionHarvaster.text = "" + missionAccountResult.Statistics.CreatedRigs + "/" + missionAccountResult.Statistics.ResourcePointsCount;
        }
    }
}
