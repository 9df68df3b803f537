/*
 * Runs the battle scene against the mission service of the Game connection. Start wires the
 * scene's controls together, registers this object as each of the eight mission listeners and asks
 * to watch the mission. OnGetMap lays the map, and OnMissionState builds the characters, boxes,
 * zones and markers and sets IsStartGame. OnMissionDiff applies each later tick and does nothing
 * while IsStartGame is false. The player's taps reach the service through the selection, visit
 * point, task and booster methods, and the static Instance lets other battle scripts reach the
 * scene.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using NewEffectManager;
using UnityEngine;

/// <summary>
/// The battle: listens to the mission service, builds the map and the characters from the mission
/// state, applies each tick's diff, and turns the player's taps (selection, visit points,
/// operational position, tasks, boosters) into mission requests. When the mission ends it hands
/// over to the result screen.
/// </summary>
public class CreateScene : MonoBehaviour, IMissionEventListener, IMissionDiffListener, IMissionMapListener,
    IMissionStateListener, IMissionTargetingStartListener, IMissionAwacsStateListener, IMissionValidatePoint,
    IMissionClientAction
{
    /// <summary>
    /// Battle shows the battle GUI and hides the map markers; Map does the reverse (see
    /// SetCameraMode).
    /// </summary>
    public enum GameMode
    {
        Battle,
        Map
    }

    /// <summary>
    /// Chosen in Awake. A copy that is not Instance disables itself in Start and never registers
    /// with the service.
    /// </summary>
    public static CreateScene Instance;

    /// <summary>
    /// Seconds between two server ticks; the characters interpolate over it.
    /// </summary>
    public static float TimeInterval = 1f;

    /// <summary>
    /// Marker and HUD colour of each danger class.
    /// </summary>
    public static Dictionary<DangerType, Color> ColorsDangerType = new Dictionary<DangerType, Color>
    {
        { DangerType.ENEMY_BOT, new Color32(255, 60, 60, 255) },
        { DangerType.BOSS, new Color32(200, 40, 200, 255) },
        { DangerType.SPECIAL, new Color32(255, 140, 0, 255) },
        { DangerType.CHAMPION, new Color32(255, 215, 0, 255) },
        { DangerType.NORMAL, new Color32(230, 230, 230, 255) },
        { DangerType.OBJECT, new Color32(120, 180, 255, 255) }
    };

    /// <summary>
    /// Holds the characters that the code below looks up by type and id.
    /// </summary>
    public CharacterManager CharactersManager = new CharacterManager();
    public MarkersControl MarkersControl;
    public AboInfoBlock AboInfoBlock;
    public WarbotgroupControl IconControl;
    public ImpactGroupControl ImpactControl;
    public AwacsManagement AwacsManagement;
    public CursorsControl CursorsControl;
    public WarBotCamera BotCamera;
    public Camera UiCamera;

    public Transform EffectRoot;
    public Transform pMap;
    public Transform pAbos;
    public Transform pBots;
    public Transform pBoxes;
    public Transform pF;

    public MapRegionType MapRegionType;
    public MissionTypeKind CurrentMissionTypeKind;
    /// <summary>
    /// The pass (side) of the player's robots; characters of this pass are friends.
    /// </summary>
    public string ConstWarbotPass;
    /// <summary>
    /// Set once the mission state is built; the camera takes input only then.
    /// </summary>
    public bool IsStartGame;
    /// <summary>
    /// -1 means no robot is selected; DeselectWarbot sets it back to -1.
    /// </summary>
    public int WarbotSelected = -1;
    /// <summary>
    /// Border polygons (world points on the ground) of the objects the camera must not pass.
    /// </summary>
    public List<List<Vector3>> mmm = new List<List<Vector3>>();
    public GameMode CameraMode = GameMode.Battle;

    private MissionService _mission;
    /// <summary>
    /// Passed to the result screen when the mission ends.
    /// </summary>
    private long _missionId;
    /// <summary>
    /// The mission length from the state; the timer never shows more than this.
    /// </summary>
    private int _missionTime;
    /// <summary>
    /// Tick of the mission state; each diff's elapsed time is counted from it.
    /// </summary>
    private long _startTick;
    private byte _napalmImpactId;
    /// <summary>
    /// Set by OnTargetingStart and cleared by ActiveImpactLand or CancelImpact, so a ground tap
    /// drops napalm at most once per arming.
    /// </summary>
    private bool _napalmArmed;
    /// <summary>
    /// Holds the last property diff for each native that was not built yet when its diff came. A
    /// newer diff for the same id replaces the older one.
    /// </summary>
    private readonly Dictionary<byte, AborigineDiffProperty> _savedAboDiffs = new Dictionary<byte, AborigineDiffProperty>();

    /// <summary>
    /// The battle's camera; its object carries the Camera.
    /// </summary>
    public Component GameCamera
    {
        get { return BotCamera; }
    }

    public BattleGuiController BattleGuiController
    {
        // Falls back to a scene search while the static instance is unset, and that search repeats
        // on each such access.
        get { return BattleGuiController.Instance != null ? BattleGuiController.Instance : (BattleGuiController)FindObjectOfType(typeof(BattleGuiController)); }
    }

    void Awake()
    {
        // Editor placeholders may hold further copies of this script (fields of type CreateScene);
        // the scene's own root object wins.
        if (Instance == null || (Instance.transform.parent != null && transform.parent == null))
        {
            // A root-level copy replaces a nested one; among copies of the same kind, the first to
            // wake stays Instance.
            Instance = this;
        }
    }

    void Start()
    {
        if (Instance != this)
        {
            // Only Instance goes on, so the listeners below are registered once.
            enabled = false;
            return;
        }
        foreach (WarbotgroupControl g in FindObjectsOfType(typeof(WarbotgroupControl)))
        {
            // Each group control in the scene gets this scene; the robot group controls also get
            // the battle camera.
            g.Scene = this;
            g.BotCamera = BotCamera;
        }
        foreach (ImpactGroupControl g in FindObjectsOfType(typeof(ImpactGroupControl)))
        {
            g.Scene = this;
        }
        foreach (WarBotCamera c in FindObjectsOfType(typeof(WarBotCamera)))
        {
            c.cc = this;
        }
        BattleGuiController gui = BattleGuiController;
        // The GUI's own robot panel, when present, replaces the inspector's IconControl.
        if (gui != null && gui.WarbotgroupControl != null) IconControl = gui.WarbotgroupControl;
        if (CursorsControl != null) CursorsControl.WBCamera = BotCamera;
        // The impact panel is initialised before any impact icon is added to it.
        if (ImpactControl != null) ImpactControl.Init();
        // Without an effect root, napalm effect anchors are parented to this object.
        if (EffectRoot == null) EffectRoot = transform;
        // The factory's cameras are static and shared by everything it builds.
        GameObjectFactory.GameCamera = BotCamera.camera;
        GameObjectFactory.UiCamera = UiCamera;

        MissionTypeDTO missionType = TempStorage.Get_MissionTypeDTO();
        if (missionType != null && missionType.Kind.HasValue)
        {
            // A stored type without a kind leaves the inspector's value in place.
            CurrentMissionTypeKind = missionType.Kind.Value;
        }

        _mission = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).MissionService;
        _mission.AddMissionEventListener(this);
        _mission.AddMissionDiffListener(this);
        _mission.AddMissionMapListener(this);
        _mission.AddMissionStateListener(this);
        _mission.AddMissionNapalmListener(this);
        _mission.AddMissionAwacsStateListener(this);
        _mission.AddMissionValidatePointListener(this);
        _mission.AddMissionClientActionListener(this);

        long? missionId = TempStorage.Get_MissionId();
        // The id stored for this scene wins; otherwise the service's current mission id is used.
        _missionId = missionId.HasValue ? missionId.Value : _mission.GetMissionId();
        // The loading overlay stays up until the mission's first state has built the scene.
        if (LoadingScreenController.Instance != null) LoadingScreenController.Instance.Show();
        // Sent only after all listeners are registered, so the mission's replies find this object.
        _mission.WantToSeeMission(_missionId);
    }

    void OnDestroy()
    {
        // A losing copy neither clears Instance nor unregisters, since it never registered.
        if (Instance != this) return;
        Instance = null;
        if (_mission != null)
        {
            RemoveListeners();
        }
    }

    private void RemoveListeners()
    {
        _mission.RemoveMissionEventListener(this);
        _mission.RemoveMissionDiffListener(this);
        _mission.RemoveMissionMapListener(this);
        _mission.RemoveMissionStateListener(this);
        _mission.RemoveMissionNapalmListener(this);
        _mission.RemoveMissionAwacsStateListener(this);
        _mission.RemoveMissionValidatePointListener(this);
        _mission.RemoveMissionClientActionListener(this);
    }

    #region Mission listeners

    public void OnErrorMissionEnter(string msg)
    {
        Log.Debug("mission enter error {0}", msg);
        // msg is used as a localization key, and OK leaves for the Terminal scene.
        MsgBox.ShowError(Localization.Localize(msg), MsgBoxButtons.OK, ok => Application.LoadLevel("Terminal"));
    }

    public void OnMissionFinished()
    {
        // The listeners go in OnDestroy: the service is still calling them here.
        IsStartGame = false;
        // With IsStartGame cleared just above, any later diff is a no-op. The camera then ends and
        // the result screen opens for the stored id.
        if (BotCamera != null) BotCamera.EndMission();
        _mission.ClearMissionId();
        MissionResults.ShowMissionResult(_missionId);
    }

    /// <summary>
    /// Lays the tiles and the design objects; constructions are the design objects at their Idx,
    /// brought to life with their start state.
    /// </summary>
    public void OnGetMap(EnvMap map, MapRegionType region, string mapId, List<ConstructionStartState> constructions, int waterLevel)
    {
        MapRegionType = region;
        // Borders from a previous map are dropped; GetCoorDB2 adds the new ones.
        mmm.Clear();
        if (map.Tiles != null)
        {
            foreach (Tile tile in map.Tiles)
            {
                // A tile the factory cannot build is skipped.
                GameObject t = GameObjectFactory.GetTile(tile, region);
                if (t != null) t.transform.parent = pMap;
            }
        }
        var built = new List<GameObject>();
        if (map.DesignedObjects != null)
        {
            foreach (DesignedObject d in map.DesignedObjects)
            {
                GameObject o = GameObjectFactory.GetDesignObject(d, region);
                if (o != null) o.transform.parent = pMap;
                // Nulls are kept so that built stays index-aligned with DesignedObjects; Idx
                // addresses both lists.
                built.Add(o);
            }
        }
        foreach (ConstructionStartState c in constructions)
        {
            // For example, Idx 3 takes the fourth design object. A negative, too large or unbuilt
            // index leaves that construction out.
            if (c.Idx >= 0 && c.Idx < built.Count && built[c.Idx] != null)
            {
                // The construction's id comes from the design object, not from the start state.
                CharactersManager.AddConstruction(map.DesignedObjects[c.Idx].ObjectId, built[c.Idx], c);
            }
        }
    }

    public void OnMissionState(MissionState state)
    {
        // The state's decoders give null for an empty array.
        state.WarBots = state.WarBots ?? new List<WarbotStartState>();
        state.Aborigines = state.Aborigines ?? new List<AborigineStartState>();
        state.Rigs = state.Rigs ?? new List<RigStartState>();
        state.Impacts = state.Impacts ?? new List<ImpactProperty>();
        Log.Debug("mission state: tick {0}, {1} bots, {2} abos", state.Tick, state.WarBots.Count, state.Aborigines.Count);
        // Each diff's timer value is derived from these two.
        _startTick = state.Tick;
        _missionTime = state.MissionTime;
        MapRegionType = state.RegionType;

        foreach (WarbotStartState w in state.WarBots)
        {
            // The player's pass is found before any robot is built. If the player has several
            // robots, the last one's pass is kept.
            if (w.AccountId == PlayerContext.Account.Id) ConstWarbotPass = w.Pass;
        }
        foreach (WarbotStartState w in state.WarBots)
        {
            // Characters already present are skipped, so a repeated state adds only new ones.
            if (!CharactersManager.Exist(DynamicObjectType.WARBOT, w.Id)) CharactersManager.AddWarbot(w, false);
        }
        foreach (AborigineStartState a in state.Aborigines)
        {
            // A native whose model cannot be built is left out; the rest of the state still comes up.
            try
            {
                if (!CharactersManager.Exist(DynamicObjectType.ABORIGINE, a.Id)) CharactersManager.AddAborigine(a);
            }
            catch (Exception e)
            {
                Log.Error("native {0} ({1}) not built: {2}", a.Id, a.TypeId, e.Message);
            }
        }
        foreach (RigStartState r in state.Rigs)
        {
            if (!CharactersManager.Exist(DynamicObjectType.RIG, r.Id)) CharactersManager.AddRig(r, pAbos);
        }
        foreach (ImpactProperty i in state.Impacts)
        {
            // Impacts already shown are skipped inside AddImpact.
            AddImpact(i);
        }
        if (state.BonusBoxes != null)
        {
            // Boxes, zones, power-ups and resource points are each optional in the state.
            foreach (CharacterManager.MyBox box in state.BonusBoxes) CharactersManager.AddBonusBox(box);
        }
        if (state.Zones != null)
        {
            foreach (CharacterManager.Zone zone in state.Zones) CharactersManager.AddZone(zone);
        }
        if (state.PowerUps != null)
        {
            foreach (CharacterManager.PowerUpInfo up in state.PowerUps) CharactersManager.AddPowerUp(up);
        }
        if (state.ResourcePoints != null)
        {
            foreach (ResourcePointObject point in state.ResourcePoints) AddResourcePoint(point);
        }
        // Markers and account changes go through the same code as in diffs.
        ApplyMarkers(state.Markers);
        ApplyAccountChanges(state.AccountChanges);
        // Colours are set once all characters of the state exist.
        UpdateColors();
        // Birds are added only when fauna information has been loaded.
        if (FaunaInformation.InformationXml.Information.Count > 0) CharactersManager.AddBirds();

        BattleGuiController gui = BattleGuiController;
        // The timer starts at 0 out of the mission length.
        if (gui != null) gui.InitTimeToMission(_missionTime, 0);

        // From here on, diffs apply. The camera then follows the player's first living robot and
        // selects it.
        IsStartGame = true;
        SetCameraMode(GameMode.Battle);
        SetCameraTargetFirstWarbot(null);
        if (LoadingScreenController.Instance != null) LoadingScreenController.Instance.Hide();
        // Reported last, once the scene is complete and the loading overlay is hidden.
        _mission.EnvironmentLoaded();
    }

    public void OnMissionDiff(MissionDiff diff)
    {
        // Diffs that come before the mission state is built are dropped, not queued.
        if (!IsStartGame) return;
        BattleGuiController gui = BattleGuiController;
        // Example: a start tick of 100, a diff tick of 160 and a TimeInterval of 1 show 60; with a
        // mission time of 45, the timer stays at 45.
        if (gui != null) gui.SetTimeToMission(Mathf.Min(_missionTime, (int)((diff.Tick - _startTick) * TimeInterval)));

        // Characters new in this diff are built and coloured here, because UpdateColors ran only
        // with the state.
        foreach (WarbotStartState w in diff.WarBots)
        {
            if (!CharactersManager.Exist(DynamicObjectType.WARBOT, w.Id))
            {
                CharactersManager.AddWarbot(w, true);
                CharactersManager.GetWarbot(w.Id).UpdateColor();
            }
        }
        foreach (AborigineStartState a in diff.Aborigines)
        {
            if (!CharactersManager.Exist(DynamicObjectType.ABORIGINE, a.Id))
            {
                CharactersManager.AddAborigine(a);
                // A native's colour is set only when it was actually built.
                AborigineControl abo = CharactersManager.GetAborigine(a.Id);
                if (abo != null) abo.UpdateColor();
            }
        }
        if (diff.Rigs != null)
        {
            foreach (RigStartState r in diff.Rigs)
            {
                if (!CharactersManager.Exist(DynamicObjectType.RIG, r.Id))
                {
                    CharactersManager.AddRig(r, pAbos);
                    CharactersManager.GetRig(r.Id).UpdateColor();
                }
            }
        }

        foreach (CharacterDiffProperty p in diff.WarBotsProperty)
        {
            WarbotControl w = CharactersManager.GetWarbot(p.Id);
            // Dead robots ignore property diffs until a respawn brings them back.
            if (w != null && !w.IsCorpse) w.SetState(p);
        }
        foreach (AborigineDiffProperty p in diff.AboriginesProperty)
        {
            AborigineControl a = CharactersManager.GetAborigine(p.Id);
            // A native not built yet has its diff kept until SetSaveAborigineDifftoAborigine
            // applies it.
            if (a != null) a.SetState(p);
            else _savedAboDiffs[p.Id] = p;
        }
        if (diff.RigsProperty != null)
        {
            foreach (RigDiffProperty p in diff.RigsProperty)
            {
                RigControl r = CharactersManager.GetRig(p.Id);
                if (r != null) r.SetState(p);
            }
        }
        if (diff.ConstructionProperty != null)
        {
            foreach (CharacterDiffProperty p in diff.ConstructionProperty)
            {
                ConstructionControl c = CharactersManager.GetConstruction(p.Id);
                if (c != null) c.SetState(p);
            }
        }

        // Shots are played after the tick's property diffs are applied.
        ApplyShoots(diff.AllShoots);

        if (diff.DeadAborigines != null)
        {
            foreach (byte id in diff.DeadAborigines)
            {
                AborigineControl a = CharactersManager.GetAborigine(id);
                if (a != null) a.Dead();
            }
        }
        if (diff.VisibleAborigines != null)
        {
            // Natives missing from the list are hidden; the manager's int keys are compared as
            // bytes.
            var visible = new HashSet<byte>(diff.VisibleAborigines);
            foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.ABORIGINE))
            {
                ((AborigineControl)pair.Value).SetVisible(visible.Contains((byte)pair.Key));
            }
        }
        if (diff.TeleportWarbots != null)
        {
            foreach (byte id in diff.TeleportWarbots)
            {
                WarbotControl w = CharactersManager.GetWarbot(id);
                // Corpses do not teleport.
                if (w != null && !w.IsCorpse) w.Teleport();
            }
        }
        if (diff.DeadWarbots != null)
        {
            foreach (byte id in diff.DeadWarbots)
            {
                WarbotControl w = CharactersManager.GetWarbot(id);
                if (w != null && !w.IsCorpse)
                {
                    w.Dead();
                    // A robot that dies while selected leaves nothing selected.
                    if (WarbotSelected == id) DeselectWarbot();
                }
            }
        }
        if (diff.RespawnWarbots != null)
        {
            foreach (MissionDiff.WarbotRespawn r in diff.RespawnWarbots)
            {
                WarbotControl w = CharactersManager.GetWarbot(r.LocalId);
                // There is no corpse check here, because a respawn is what makes a dead robot
                // alive again.
                if (w != null) w.MakeAlive(r);
            }
        }

        foreach (ImpactDiffProperty i in diff.ImpactProperty)
        {
            // Only impacts with an icon are updated, and each field only when its dirty flag is
            // set.
            if (ImpactControl == null || !ImpactControl.Impacts.ContainsKey(i.LocalId)) continue;
            if (i.DirtyTimeLeft) ImpactControl.SetTimeLeft(i.LocalId, i.TimeLeft);
            if (i.DirtyCount) ImpactControl.SetCount(i.LocalId, i.Count);
        }
        // Energy effects play on the target robot; a robot unknown here shows nothing.
        foreach (MissionDiff.ApplyEnergy e in diff.ApplyImpacts.ListIdBotToEnergyCartridge)
        {
            WarbotControl w = CharactersManager.GetWarbot(e.WarbotId);
            if (w != null) PlayImpactEffects(e.ImpactId, w.gameObject);
        }
        foreach (MissionDiff.ApplyNapalm n in diff.ApplyImpacts.ListCoordNapalm)
        {
            // The napalm effect needs an object at the hit point; this one is removed after 10
            // seconds.
            var place = new GameObject("napalm");
            place.transform.parent = EffectRoot;
            place.transform.position = n.Coord;
            PlayImpactEffects(n.ImpactId, place);
            Destroy(place, 10f);
        }

        ApplyMarkers(diff.Markers);
        ApplyAccountChanges(diff.AccountChanges);
        if (AwacsManagement != null)
        {
            // The task list is replaced when it is sent, and the current task only when its dirty
            // flag is set.
            if (diff.Tasks != null) AwacsManagement.SetListTask(diff.Tasks);
            if (diff.DirtyCurrentTask) AwacsManagement.SetCurrnetTask(diff.CurrentTask);
        }
        if (CursorsControl != null && (diff.MainPointers != null || diff.SecondPointers != null))
        {
            // Cursors update when either list came, and a missing list is passed as empty.
            CursorsControl.UpdateCursors(diff.MainPointers ?? new List<MissionDiff.PointerInfo>(),
                diff.SecondPointers ?? new List<MissionDiff.PointerInfo>());
        }

        if (diff.AddBonusBoxes != null)
        {
            foreach (CharacterManager.MyBox box in diff.AddBonusBoxes) CharactersManager.AddBonusBox(box);
        }
        if (diff.PickUpBonusBox != null)
        {
            foreach (KeyValuePair<int, int> pick in diff.PickUpBonusBox)
            {
                // Unknown box ids are skipped for both pick-up and removal.
                if (CharactersManager.GetBonusBox(pick.Key) != null) CharactersManager.PikcUpBonusBox(pick.Key, pick.Value);
            }
        }
        if (diff.RemoveBonusBoxes != null)
        {
            foreach (int id in diff.RemoveBonusBoxes)
            {
                if (CharactersManager.GetBonusBox(id) != null) CharactersManager.RemoveBonusBox(id);
            }
        }
        if (diff.PowerUps != null)
        {
            foreach (CharacterManager.PowerUpInfo up in diff.PowerUps) CharactersManager.AddPowerUp(up);
        }
        if (diff.RemovePowerUps != null)
        {
            // Power-ups are removed by short id without a presence check.
            foreach (short id in diff.RemovePowerUps) CharactersManager.RemovePowerUp(id);
        }
    }

    public void OnTargetingStart(byte impactId, int radius)
    {
        _napalmImpactId = impactId;
        _napalmArmed = true;
        if (BotCamera != null)
        {
            BotCamera.IsTargeting = true;
            // The marker is scaled to the blast diameter: a radius of 3 gives a scale of 6.
            if (BotCamera.BigMarker != null) BotCamera.BigMarker.transform.localScale = Vector3.one * (radius * 2);
        }
    }

    public void OnAwacsState(byte state, long accountId)
    {
        // The AWACS states of other accounts are ignored.
        if (accountId == PlayerContext.Account.Id && AwacsManagement != null)
        {
            AwacsManagement.SetStateAwacs(state);
        }
    }

    public void OnValidateAddVisitPoint(bool result)
    {
        if (MarkersControl != null) MarkersControl.ValidateVisitPoint(result);
    }

    public void OnOperationalPositionResponse(bool result)
    {
        // Nothing changes on screen either way.
        Log.Debug("operational position {0}", result ? "accepted" : "refused");
    }

    /// <summary>
    /// The client has no scripted actions of its own, so each one is reported finished at once.
    /// </summary>
    public void OnClientAction(string actionId, string variable)
    {
        Log.Debug("client action {0} ({1})", actionId, variable);
        // Only the action id is sent back; the variable is just logged.
        _mission.ClientActionFinish(actionId);
    }

    #endregion

    #region Applying state

    private void AddImpact(ImpactProperty impact)
    {
        // An impact whose local id is already shown is skipped.
        if (ImpactControl == null || ImpactControl.Impacts.ContainsKey(impact.LocalId)) return;
        StaticPropertiesItem.ImpactStaticProperty item = StaticPropertiesItem.GetImpact(impact.Id);
        // An impact without static properties is shown as an energy cartridge.
        ImpactType kind = item != null ? item.Type : ImpactType.ENERGY_CARTRIDGE;
        ImpactControl.AddImpactIcon(impact.LocalId, impact.Id, impact.Cooldown, kind);
        ImpactControl.SetCount(impact.LocalId, impact.Count);
        ImpactControl.SetTimeLeft(impact.LocalId, impact.TimeLeft);
    }

    /// <summary>
    /// A resource point of the map; a rig is built on it once it is captured.
    /// </summary>
    private void AddResourcePoint(ResourcePointObject point)
    {
        if (CharactersManager.GetResourcePoint(point.LocalId) != null) return;
        var go = new GameObject("ResourcePoint" + point.LocalId);
        go.transform.parent = pMap;
        // The point's map X and Y become local x and z at ground height under pMap.
        go.transform.localPosition = new Vector3(point.Position.X, 0, point.Position.Y);
        ResourcePointControl control = go.AddComponent<ResourcePointControl>();
        control.PointId = point.LocalId;
        control.Type = point.Type;
        control.Capacity = point.Capacity;
        CharactersManager.ResourcePoints.Add(control);
        Log.Debug("resource point {0}: {1} {2} at ({3}, {4})", point.LocalId, point.Capacity, point.Type, point.Position.X, point.Position.Y);
    }

    private void PlayImpactEffects(string impactId, GameObject target)
    {
        // An impact without effect information plays nothing, and each effect's sound starts with
        // the same delay as the effect.
        ImpactInfo info = ImpactEffectInformation.GetImpactEffectsById(impactId);
        if (info == null) return;
        foreach (EffectInformation e in info.Effects)
        {
            EffectManager.Instance.AddEffect(target, e.NameEffect, e.DelayEffect);
            NewSoundManager.SoundsManager.Instance.AddSound(target, e.NameSound, e.DelayEffect);
        }
    }

    /// <summary>
    /// Robots' and buildings' shots are played by the shooter; natives shoot through their own
    /// diff (target type and id).
    /// </summary>
    private void ApplyShoots(List<Shoots> shoots)
    {
        if (shoots == null || shoots.Count == 0) return;
        // Each robot is handed the whole list of robot shots, and each building the whole list of
        // building shots.
        List<Shoots> byBots = shoots.FindAll(s => s.TypeShooter == DynamicObjectType.WARBOT);
        if (byBots.Count > 0)
        {
            foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.WARBOT))
            {
                // A model without its weapon joints shows no shot; the rest of the tick still applies.
                try
                {
                    ((WarbotControl)pair.Value).AddShoots(byBots);
                }
                catch (Exception e)
                {
                    Log.Error("robot {0} shots not shown: {1}", pair.Key, e.Message);
                }
            }
        }
        List<Shoots> byBuildings = shoots.FindAll(s => s.TypeShooter == DynamicObjectType.BUILDING);
        if (byBuildings.Count > 0)
        {
            foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.BUILDING))
            {
                ((ConstructionControl)pair.Value).AddShoots(byBuildings);
            }
        }
    }

    /// <summary>
    /// Only this player's markers (landing, target, visit points and path) are drawn.
    /// </summary>
    private void ApplyMarkers(List<MarkersDTO> markers)
    {
        if (markers == null || MarkersControl == null) return;
        // The first entry for this account is used; without one, nothing changes.
        MarkersDTO mine = markers.Find(m => m.AccountId == PlayerContext.Account.Id);
        if (mine == null) return;
        if (mine.LandingPoint != null) MarkersControl.UpdateLandingPoint(mine.LandingPoint.X, mine.LandingPoint.Y);
        if (mine.TargetPoint != null) MarkersControl.UpdateTargetPoint(mine.TargetPoint.X, mine.TargetPoint.Y);
        // Missing visit points or path are passed as empty lists rather than skipped, unlike the
        // two single points.
        MarkersControl.UpdateVisitPoints(mine.VisitPoints ?? new List<FloatCoord>());
        MarkersControl.UpdatePathPoints(mine.Path != null && mine.Path.Steps != null ? mine.Path.Steps : new List<FloatCoord>());
    }

    private void ApplyAccountChanges(List<AccountChangesDTO> changes)
    {
        if (changes == null || AwacsManagement == null) return;
        // Danger types apply only from this account's entry, and each one only when present.
        AccountChangesDTO mine = changes.Find(c => c.AccountId == PlayerContext.Account.Id);
        if (mine == null) return;
        if (mine.VisibleDangerTypes != null) AwacsManagement.SetListDangerTypes(mine.VisibleDangerTypes);
        if (mine.SelectedDangerType != null) AwacsManagement.SetCurrnetDangerType(mine.SelectedDangerType);
    }

    private void UpdateColors()
    {
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.WARBOT))
            ((WarbotControl)pair.Value).UpdateColor();
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.ABORIGINE))
            ((AborigineControl)pair.Value).UpdateColor();
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.RIG))
            ((RigControl)pair.Value).UpdateColor();
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.BUILDING))
            ((ConstructionControl)pair.Value).UpdateColor();
    }

    /// <summary>
    /// A native built after its diffs began gets the last diff kept for it.
    /// </summary>
    public void SetSaveAborigineDifftoAborigine(byte id)
    {
        AborigineDiffProperty diff;
        if (_savedAboDiffs.TryGetValue(id, out diff))
        {
            // The saved diff is used once and removed.
            _savedAboDiffs.Remove(id);
            AborigineControl a = CharactersManager.GetAborigine(id);
            if (a != null) a.SetState(diff);
        }
    }

    /// <summary>
    /// Adds the ground outline of the object's bounding box to the camera borders.
    /// </summary>
    public void GetCoorDB2(Transform trans)
    {
        BoxCollider box = GameObjectFactory.GetBounds(trans.gameObject);
        if (box == null) return;
        Vector3 c = box.center;
        // Corners come from half the box size: a size of (4, 2, 6) puts corners at x ±2 and z ±3
        // around the centre, taken in order around the rectangle.
        Vector3 h = box.size / 2f;
        var border = new List<Vector3>();
        foreach (Vector3 corner in new[] { new Vector3(-h.x, 0, -h.z), new Vector3(-h.x, 0, h.z), new Vector3(h.x, 0, h.z), new Vector3(h.x, 0, -h.z) })
        {
            Vector3 p = box.transform.TransformPoint(c + corner);
            // Each corner is flattened to the ground after the object's transform is applied, so
            // the outline keeps the object's rotation and scale.
            p.y = 0;
            border.Add(p);
        }
        // Each call adds one four-point polygon, and the borders collect until the next map clears
        // them.
        mmm.Add(border);
    }

    #endregion

    #region Cameras and selection

    public void SetCameraMode(GameMode mode)
    {
        CameraMode = mode;
        // Markers show only on the map, and the battle GUI only in battle.
        if (MarkersControl != null) MarkersControl.gameObject.SetActive(mode == GameMode.Map);
        BattleGuiController gui = BattleGuiController;
        if (gui != null) gui.SetActiveGui(mode == GameMode.Battle);
    }

    public void ChangeCameraMode()
    {
        SetCameraMode(CameraMode == GameMode.Battle ? GameMode.Map : GameMode.Battle);
    }

    /// <summary>
    /// Points the camera at the robot when it is the player's and alive; with select it becomes
    /// the selected robot too. A camera already on another living robot keeps it unless select.
    /// </summary>
    public void SetCameraTarget(byte id, bool select)
    {
        WarbotControl w = CharactersManager.GetWarbot(id);
        // A robot that is another player's, dead or unknown, or a missing camera, changes nothing.
        if (w == null || w.IsCorpse || w.AccountId != PlayerContext.Account.Id || BotCamera == null) return;
        WarbotControl current = BotCamera.Target != null ? BotCamera.Target.GetComponent<WarbotControl>() : null;
        // Example: with the camera on living robot 2, a tap on robot 5 without select keeps robot
        // 2; with select, the camera moves to 5.
        if (select || current == null || current.IsCorpse)
        {
            BotCamera.SetTarget(w.transform);
        }
        if (select) SelectWarbot(id);
    }

    /// <summary>
    /// Moves the camera to the player's first living robot other than the one given (that one
    /// died or left); with none left the camera stays.
    /// </summary>
    public void SetCameraTargetFirstWarbot(Transform leaving)
    {
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.WARBOT))
        {
            var w = (WarbotControl)pair.Value;
            // First means first in the manager's enumeration order.
            if (w.transform == leaving || w.IsCorpse || w.AccountId != PlayerContext.Account.Id) continue;
            if (BotCamera != null) BotCamera.SetTarget(w.transform);
            // The camera moves and the robot becomes selected; the loop ends at the first match.
            SelectWarbot(w.BotID);
            return;
        }
    }

    public void SelectWarbot(int id)
    {
        WarbotControl w = CharactersManager.GetWarbot(id);
        // Other players' robots cannot be selected.
        if (w == null || w.AccountId != PlayerContext.Account.Id || WarbotSelected == id) return;
        DeselectWarbot();
        WarbotSelected = id;
        w.Select();
        // The server is told of the selection by byte id.
        _mission.SelectedWarbot((byte)id);
        // The icon panel calls back here for the same id, which the check above ends.
        if (IconControl != null) IconControl.SelectWarbot(id);
    }

    public void DeselectWarbot()
    {
        WarbotControl w = CharactersManager.GetWarbot(WarbotSelected);
        if (w != null) w.Deselect();
        WarbotSelected = -1;
    }

    /// <summary>
    /// Picks the living visible native nearest to the tapped point, within 5 units; false when
    /// there is none there.
    /// </summary>
    public bool SelectAborigine(Vector3 point)
    {
        AborigineControl best = null;
        // Squared distances avoid a root, so 5 units becomes 25. A native 3 units and 4 units off
        // on the ground is at 25 and still counts.
        float bestDistance = 5f * 5f;
        foreach (KeyValuePair<int, BaseControl> pair in CharactersManager.GetCharactersByType(DynamicObjectType.ABORIGINE))
        {
            var a = (AborigineControl)pair.Value;
            if (a.IsCorpse || !a.gameObject.activeInHierarchy) continue;
            Vector3 d = a.transform.position - point;
            // Height is ignored.
            d.y = 0;
            // Because of <=, a later native at the same distance wins.
            if (d.sqrMagnitude <= bestDistance)
            {
                bestDistance = d.sqrMagnitude;
                best = a;
            }
        }
        if (best == null) return false;
        // Only the server is told; nothing is selected locally.
        _mission.SelectedAborigin(best.AborigineID);
        return true;
    }

    public void SetOperationalPosition(Vector3 point)
    {
        // World x and z are sent as the map's two coordinates.
        _mission.SetOperationalPosition(point.x, point.z);
    }

    public void ChangeTask(byte task)
    {
        // The task and the danger type below are passed through as raw bytes.
        _mission.ChangeTask(task);
    }

    public void SetDangerType(byte dangerType)
    {
        _mission.SetDangerType(dangerType);
    }

    public void ValidateAddVisitPoint(float x, float y)
    {
        // Only asks the server; the answer arrives at OnValidateAddVisitPoint.
        _mission.ValidateAddVisitPoint(x, y);
    }

    public void MapAddVisitPoint(float x, float y)
    {
        // Adds the point without waiting for validation.
        _mission.AddVisitPoint(x, y);
    }

    public void RemoveVisitPoint(int index)
    {
        _mission.RemoveVisitPoint(index);
    }

    #endregion

    #region Boosters

    private bool IsEnergySelected()
    {
        // True only when a known impact is selected and it is an energy cartridge.
        return ImpactControl != null && ImpactControl.CurrentImpactId >= 0
            && ImpactControl.Impacts.ContainsKey(ImpactControl.CurrentImpactId)
            && ImpactControl.Impacts[ImpactControl.CurrentImpactId] == ImpactType.ENERGY_CARTRIDGE;
    }

    /// <summary>
    /// With an energy cartridge selected, a tap on one of the player's robots uses it on that
    /// robot; true when it was used.
    /// </summary>
    public bool ActiveImpactWarbot(int id)
    {
        // Nothing is sent unless an energy cartridge is selected and the robot is the player's
        // living one.
        if (!IsEnergySelected()) return false;
        WarbotControl w = CharactersManager.GetWarbot(id);
        if (w == null || w.IsCorpse || w.AccountId != PlayerContext.Account.Id) return false;
        _mission.ImpactEnergyCartridge(id, ImpactControl.CurrentImpactId);
        // The selection is cleared after one use.
        ImpactControl.DeselectAll();
        return true;
    }

    /// <summary>
    /// A double click on an energy cartridge uses it on the selected robot.
    /// </summary>
    public void ActiveImpactDoubleClick()
    {
        // With no selected robot, nothing happens.
        if (WarbotSelected >= 0) ActiveImpactWarbot(WarbotSelected);
    }

    /// <summary>
    /// Napalm selected: the server answers with the blast radius, then the camera targets.
    /// </summary>
    public void ActivePrepareImpactLand()
    {
        if (ImpactControl != null && ImpactControl.CurrentImpactId >= 0)
        {
            // Only the preparation is sent; the real use waits for OnTargetingStart and a ground
            // tap.
            _mission.ImpactNapalmPrepare(ImpactControl.CurrentImpactId);
        }
    }

    public void ActiveImpactLand(Vector2 position)
    {
        if (!_napalmArmed) return;
        // Uses the impact id the server armed, not the currently selected icon.
        _mission.ImpactNapalm(_napalmImpactId, position);
        _napalmArmed = false;
        if (ImpactControl != null) ImpactControl.DeselectAll();
    }

    public void CancelImpact()
    {
        // Disarms napalm and ends the camera's targeting.
        _napalmArmed = false;
        if (BotCamera != null) BotCamera.IsTargeting = false;
    }

    #endregion
}
