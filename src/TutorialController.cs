using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

/// <summary>
/// Drives the tutorial on the service object. The current step is Context.CurrentTutorial; every
/// step reached is recorded in the full key. Both are kept on the server as the variables
/// TUTORIAL_STATE (the step as an int) and TUTORIAL_KEY (the recorded steps as ints, comma
/// separated). Screens hook in through OnActionInitTutorialKey and InitTutorialKey; the steps
/// that are only messages or scene changes are advanced here.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// The main chain runs in game order up to TUTORIAL_FINISH, so ordinal comparisons read as
    /// "earlier/later in the tutorial". The int value is what TUTORIAL_STATE stores, and 0 (no
    /// saved state) is the first step. The optional chapters come after TUTORIAL_FINISH.
    /// </summary>
    public enum eTutorial
    {
        // before tutorial mission 1
        BRIDGE_1,
        GOTO_MISSION_1,
        // Tutorial_2: first hangar visit, before mission 2
        BRIDGE_2,
        BRIDGE_2_SHOW_WINDOW_NIRA,
        HANGAR_1,
        HANGAR_1_SELECT_WARBOT,
        HANGAR_1_OPEN_CONSTRUCTOR,
        HANGAR_1_OPEN_WEAPON_TAB,
        HANGAR_1_SELECT_WEAPON_SLOT,
        HANGAR_1_SELECT_WEAPON_WAREHOUSE,
        HANGAR_1_INSTAL_WEAPON,
        HANGAR_1_COMPLETE_WARBOT,
        HANGAR_1_SHOW_NIRA_DIALOG_1,
        GOTO_MISSION_2,
        // Tutorial_3: production and the second warbot, before mission 3
        BRIDGE_3,
        BRIDGE_3_1,
        PRODUCTE_1,
        PRODUCTE_1_SELECT,
        PRODUCTE_1_SELECT_WEAPON,
        PRODUCTE_1_SELECT_ENGENER_TAB,
        PRODUCTE_1_SELECT_ENGENER_WEAPON,
        PRODUCTE_1_SELECT_COMPLETE,
        PRODUCTE_1_PRODUCTE,
        PRODUCTE_1_GOTO_CONSTRUCTOR,
        HANGAR_2,
        HANGAR_2_SHOW_CREATE_BOT,
        HANGAR_2_SHOW_SHASIS,
        HANGAR_2_SHOW_SHASIS_AND_CLICK,
        HANGAR_2_SHOW_BODY,
        HANGAR_2_SHOW_BODY_AND_CLICK,
        HANGAR_2_SHOW_ALL_DETAIL,
        HANGAR_2_CLICK_WEAPON_TAB,
        HANGAR_2_SHOW_WEAPON,
        HANGAR_2_SHOW_WEAPON_AND_CLICK,
        HANGAR_2_COMPLETE_CONSTRUCTOR,
        GOTO_MISSION_3,
        // research and the third hangar visit, before mission 4
        BRIDGE_4,
        RESEARCH_1,
        RESEARCH_1_SELECT,
        RESEARCH_1_START_RESEARCH,
        RESEARCH_1_MESSAGE_NIRA_1,
        RESEARCH_1_MESSAGE_NIRA_2,
        RESEARCH_1_MESSAGE_NIRA_3,
        HANGAR_3,
        HANGAR_3_MESSAGE_NIRA,
        HANGAR_3_SELECT_MODULE,
        GOTO_MISSION_4,
        // Tutorial_5: modules, terminal and mission preparation
        BRIDGE_5,
        BRIDGE_5_MESSAGE_NIRA,
        HANGAR_4,
        HANGAR_4_SELECT_WARBOT,
        HANGAR_4_SELECT_MODULE_TAB,
        HANGAR_4_SELECT_MODULE_SLOT,
        HANGAR_4_SELECT_MODULE_WAREHOUSE,
        HANGAR_4_COMPLETE_CONSTRUCTOR,
        HANGAR_4_MESSAGE_NIRA,
        TERMINAL_1,
        TERMINAL_1_DIALOG_KAVANI,
        TERMINAL_1_MESSAGE_NIRA,
        TERMINAL_1_SELECT_MISSION,
        PREPARATION_MISSION_1,
        PREPARATION_MISSION_1_MESSAGE_NIRA,
        PREPARATION_MISSION_1_NIRA_IMPACT,
        PREPARATION_MISSION_1_IMPACT_ADD,
        PREPARATION_MISSION_1_NIRA_WARBOT,
        PREPARATION_MISSION_1_SELECT_WARBOT,
        PREPARATION_MISSION_1_END_TUTORIAL,
        TUTORIAL_FINISH,
        // optional chapters, started with AddTutorial
        PROMOCODE_TUTORIAL,
        TUTORIAL_REPAIR_1,
        TUTORIAL_REPAIR_2
    }

    // Chapters are named after the tutorial mission they lead to; screens check whether the
    // current step is in one of them.
    public readonly eTutorial[] Tutorial_2 =
    {
        eTutorial.BRIDGE_2, eTutorial.BRIDGE_2_SHOW_WINDOW_NIRA, eTutorial.HANGAR_1, eTutorial.HANGAR_1_SELECT_WARBOT,
        eTutorial.HANGAR_1_OPEN_CONSTRUCTOR, eTutorial.HANGAR_1_OPEN_WEAPON_TAB, eTutorial.HANGAR_1_SELECT_WEAPON_SLOT,
        eTutorial.HANGAR_1_SELECT_WEAPON_WAREHOUSE, eTutorial.HANGAR_1_INSTAL_WEAPON, eTutorial.HANGAR_1_COMPLETE_WARBOT,
        eTutorial.HANGAR_1_SHOW_NIRA_DIALOG_1, eTutorial.GOTO_MISSION_2
    };

    public readonly eTutorial[] Tutorial_3 =
    {
        eTutorial.BRIDGE_3, eTutorial.BRIDGE_3_1, eTutorial.PRODUCTE_1, eTutorial.PRODUCTE_1_SELECT,
        eTutorial.PRODUCTE_1_SELECT_WEAPON, eTutorial.PRODUCTE_1_SELECT_ENGENER_TAB, eTutorial.PRODUCTE_1_SELECT_ENGENER_WEAPON,
        eTutorial.PRODUCTE_1_SELECT_COMPLETE, eTutorial.PRODUCTE_1_PRODUCTE, eTutorial.PRODUCTE_1_GOTO_CONSTRUCTOR,
        eTutorial.HANGAR_2, eTutorial.HANGAR_2_SHOW_CREATE_BOT, eTutorial.HANGAR_2_SHOW_SHASIS, eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK,
        eTutorial.HANGAR_2_SHOW_BODY, eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK, eTutorial.HANGAR_2_SHOW_ALL_DETAIL,
        eTutorial.HANGAR_2_CLICK_WEAPON_TAB, eTutorial.HANGAR_2_SHOW_WEAPON, eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK,
        eTutorial.HANGAR_2_COMPLETE_CONSTRUCTOR, eTutorial.GOTO_MISSION_3
    };

    public readonly eTutorial[] Tutorial_5 =
    {
        eTutorial.BRIDGE_5, eTutorial.BRIDGE_5_MESSAGE_NIRA, eTutorial.HANGAR_4, eTutorial.HANGAR_4_SELECT_WARBOT,
        eTutorial.HANGAR_4_SELECT_MODULE_TAB, eTutorial.HANGAR_4_SELECT_MODULE_SLOT, eTutorial.HANGAR_4_SELECT_MODULE_WAREHOUSE,
        eTutorial.HANGAR_4_COMPLETE_CONSTRUCTOR, eTutorial.HANGAR_4_MESSAGE_NIRA, eTutorial.TERMINAL_1,
        eTutorial.TERMINAL_1_DIALOG_KAVANI, eTutorial.TERMINAL_1_MESSAGE_NIRA, eTutorial.TERMINAL_1_SELECT_MISSION,
        eTutorial.PREPARATION_MISSION_1, eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA, eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT,
        eTutorial.PREPARATION_MISSION_1_IMPACT_ADD, eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT,
        eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT, eTutorial.PREPARATION_MISSION_1_END_TUTORIAL
    };

    public readonly eTutorial[] Tutorial_Promocode = { eTutorial.PROMOCODE_TUTORIAL };
    public readonly eTutorial[] Tutorial_Repair = { eTutorial.TUTORIAL_REPAIR_1, eTutorial.TUTORIAL_REPAIR_2 };
    // The two halves of mission preparation, done in either order; [0] recorded means done.
    public readonly eTutorial[] Tutorial_Select_Impact = { eTutorial.PREPARATION_MISSION_1_IMPACT_ADD };
    public readonly eTutorial[] Tutorial_Select_Warbot = { eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT };

    /// <summary>
    /// The current screen's handler; InitTutorialKey calls it to apply the step's highlighting.
    /// </summary>
    public Action OnActionInitTutorialKey;

    /// <summary>
    /// Seconds a tutorial message stays before the step moves on.
    /// </summary>
    public float MessageDelay = 3f;

    private const string StateVariable = "TUTORIAL_STATE";
    private const string KeyVariable = "TUTORIAL_KEY";
    private const string SecondWarbotVariable = "TUTORIAL_NAME_SECOND_WARBOT";

    private static readonly string[] TutorialLevels = { "Bridge", "Hangar", "Terminal", "Research", "Production", "MissionPreparation" };

    // Steps that show their message, wait MessageDelay and then move on by themselves.
    private static readonly Dictionary<eTutorial, eTutorial> AfterMessage = new Dictionary<eTutorial, eTutorial>
    {
        { eTutorial.BRIDGE_1, eTutorial.GOTO_MISSION_1 },
        { eTutorial.BRIDGE_2, eTutorial.BRIDGE_2_SHOW_WINDOW_NIRA },
        { eTutorial.BRIDGE_2_SHOW_WINDOW_NIRA, eTutorial.HANGAR_1 },
        { eTutorial.HANGAR_1_SHOW_NIRA_DIALOG_1, eTutorial.GOTO_MISSION_2 },
        { eTutorial.BRIDGE_3, eTutorial.BRIDGE_3_1 },
        { eTutorial.BRIDGE_3_1, eTutorial.PRODUCTE_1 },
        { eTutorial.PRODUCTE_1_GOTO_CONSTRUCTOR, eTutorial.HANGAR_2 },
        { eTutorial.BRIDGE_4, eTutorial.RESEARCH_1 },
        { eTutorial.RESEARCH_1_MESSAGE_NIRA_1, eTutorial.RESEARCH_1_MESSAGE_NIRA_2 },
        { eTutorial.RESEARCH_1_MESSAGE_NIRA_2, eTutorial.RESEARCH_1_MESSAGE_NIRA_3 },
        { eTutorial.RESEARCH_1_MESSAGE_NIRA_3, eTutorial.HANGAR_3 },
        { eTutorial.HANGAR_3, eTutorial.HANGAR_3_MESSAGE_NIRA },
        { eTutorial.BRIDGE_5, eTutorial.BRIDGE_5_MESSAGE_NIRA },
        { eTutorial.BRIDGE_5_MESSAGE_NIRA, eTutorial.HANGAR_4 },
        { eTutorial.HANGAR_4_MESSAGE_NIRA, eTutorial.TERMINAL_1 },
        { eTutorial.TERMINAL_1, eTutorial.TERMINAL_1_DIALOG_KAVANI },
        { eTutorial.TERMINAL_1_DIALOG_KAVANI, eTutorial.TERMINAL_1_MESSAGE_NIRA },
        { eTutorial.TERMINAL_1_MESSAGE_NIRA, eTutorial.TERMINAL_1_SELECT_MISSION }
    };

    // Steps that show their message and hand over at once to a step the screen waits on.
    private static readonly Dictionary<eTutorial, eTutorial> AtOnce = new Dictionary<eTutorial, eTutorial>
    {
        { eTutorial.HANGAR_1, eTutorial.HANGAR_1_SELECT_WARBOT },
        { eTutorial.PRODUCTE_1, eTutorial.PRODUCTE_1_SELECT },
        { eTutorial.HANGAR_2, eTutorial.HANGAR_2_SHOW_CREATE_BOT },
        { eTutorial.RESEARCH_1, eTutorial.RESEARCH_1_SELECT },
        { eTutorial.HANGAR_4, eTutorial.HANGAR_4_SELECT_WARBOT },
        { eTutorial.PREPARATION_MISSION_1, eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA }
    };

    // Steps that only show a hint while the screen waits for the player.
    private static readonly eTutorial[] Hints =
    {
        eTutorial.HANGAR_3_MESSAGE_NIRA, eTutorial.PREPARATION_MISSION_1_MESSAGE_NIRA,
        eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT, eTutorial.PREPARATION_MISSION_1_NIRA_WARBOT,
        eTutorial.TUTORIAL_REPAIR_1, eTutorial.TUTORIAL_REPAIR_2
    };

    // After a restart the constructor opens on its detail tab with no warehouse open: these steps go back to the
    // highlight that leads into them.
    private static readonly Dictionary<eTutorial, eTutorial> Resume = new Dictionary<eTutorial, eTutorial>
    {
        { eTutorial.HANGAR_2_SHOW_SHASIS_AND_CLICK, eTutorial.HANGAR_2_SHOW_SHASIS },
        { eTutorial.HANGAR_2_SHOW_BODY_AND_CLICK, eTutorial.HANGAR_2_SHOW_BODY },
        { eTutorial.HANGAR_2_SHOW_WEAPON, eTutorial.HANGAR_2_CLICK_WEAPON_TAB },
        { eTutorial.HANGAR_2_SHOW_WEAPON_AND_CLICK, eTutorial.HANGAR_2_CLICK_WEAPON_TAB }
    };

    private readonly HashSet<eTutorial> mKeys = new HashSet<eTutorial>();
    private string mNameSecondWarbot = string.Empty;
    private IList<eTutorial> mList;
    private eTutorial? mReturnKey;
    private eTutorial? mPending;
    private bool mRedirecting;

    #region keys

    /// <summary>
    /// Restores the recorded steps from TUTORIAL_KEY (null or empty: none).
    /// </summary>
    public void SetFullKey(string fullKey)
    {
        mKeys.Clear();
        if (string.IsNullOrEmpty(fullKey))
        {
            return;
        }
        foreach (string part in fullKey.Split(','))
        {
            int value;
            if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                && Enum.IsDefined(typeof(eTutorial), value))
            {
                mKeys.Add((eTutorial)value);
            }
        }
    }

    public string GetFullKey()
    {
        var values = new List<int>();
        foreach (eTutorial key in mKeys)
        {
            values.Add((int)key);
        }
        values.Sort();
        return string.Join(",", values.ConvertAll(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// Makes the step current (which records and saves it) and applies it.
    /// </summary>
    public void SetTutorialKey(eTutorial key)
    {
        mKeys.Add(key);
        Context.CurrentTutorial = key;
        InitTutorialKey();
    }

    public bool FindTutorialKey(eTutorial key)
    {
        return mKeys.Contains(key);
    }

    /// <summary>
    /// Whether the current step belongs to the list.
    /// </summary>
    public bool CompareKeyToKeyList(IList<eTutorial> keyList)
    {
        return keyList != null && keyList.Contains(Context.CurrentTutorial);
    }

    /// <summary>
    /// Starts a sub-chapter at its first step. False when it is running already or its first step
    /// was reached before.
    /// </summary>
    public bool AddTutorial(IList<eTutorial> keyList)
    {
        if (keyList == null || keyList.Count == 0 || CompareKeyToKeyList(keyList) || FindTutorialKey(keyList[0]))
        {
            return false;
        }
        if (Context.CurrentTutorial <= eTutorial.TUTORIAL_FINISH)
        {
            mReturnKey = Context.CurrentTutorial;
        }
        mList = keyList;
        SetTutorialKey(keyList[0]);
        return true;
    }

    /// <summary>
    /// The step after the current one in the running sub-chapter; after its last step, the step
    /// it was started from.
    /// </summary>
    public eTutorial NextTutorialKey()
    {
        eTutorial current = Context.CurrentTutorial;
        int index = mList == null ? -1 : mList.IndexOf(current);
        if (index < 0)
        {
            return current;
        }
        if (index + 1 < mList.Count)
        {
            return mList[index + 1];
        }
        mList = null;
        eTutorial back = mReturnKey ?? LastMainKey();
        mReturnKey = null;
        return back;
    }

    private eTutorial LastMainKey()
    {
        eTutorial last = eTutorial.BRIDGE_1;
        foreach (eTutorial key in mKeys)
        {
            if (key <= eTutorial.TUTORIAL_FINISH && key > last)
            {
                last = key;
            }
        }
        return last;
    }

    #endregion

    #region second warbot

    public void SetNameSecondWarbot(string name)
    {
        mNameSecondWarbot = name ?? string.Empty;
    }

    public void SaveNameSecondWarbot(string name)
    {
        SetNameSecondWarbot(name);
        DefineVariable(SecondWarbotVariable, mNameSecondWarbot);
    }

    public string GetNameSecondWarbot()
    {
        return mNameSecondWarbot;
    }

    #endregion

    #region state

    /// <summary>
    /// Called by PreloadingController once the saved step is restored and mapped to the completed
    /// tutorial missions. A step of an unfinished sub-chapter falls back to the main step.
    /// </summary>
    public void StartTutorial()
    {
        mList = null;
        mReturnKey = null;
        mPending = null;
        if (Context.CurrentTutorial > eTutorial.TUTORIAL_FINISH)
        {
            Context.CurrentTutorial = LastMainKey();
        }
        eTutorial resume;
        if (Resume.TryGetValue(Context.CurrentTutorial, out resume))
        {
            Context.CurrentTutorial = resume;
        }
        // The mission chosen in the terminal is kept only in memory: its preparation starts over from the terminal.
        else if (Context.CurrentTutorial >= eTutorial.PREPARATION_MISSION_1 && Context.CurrentTutorial < eTutorial.TUTORIAL_FINISH)
        {
            Context.CurrentTutorial = eTutorial.TERMINAL_1_MESSAGE_NIRA;
        }
        Context.IsActiveTutorial = Context.StepToTutorial != TutorialSteps.TUTORIAL_OFF
                                   && Context.CurrentTutorial < eTutorial.TUTORIAL_FINISH;
        Log.Info("tutorial step {0}, active {1}", Context.CurrentTutorial, Context.IsActiveTutorial);
    }

    /// <summary>
    /// A new character starts over: no recorded steps, at the bridge chapter that
    /// Context.StepToTutorial names (the first one unless a TUTORIAL_BRIDGE_n is set).
    /// </summary>
    public void ResetTutorial()
    {
        mKeys.Clear();
        mList = null;
        mReturnKey = null;
        mPending = null;
        switch (Context.StepToTutorial)
        {
            case TutorialSteps.TUTORIAL_BRIDGE_2:
                Context.CurrentTutorial = eTutorial.BRIDGE_2;
                break;
            case TutorialSteps.TUTORIAL_BRIDGE_3:
                Context.CurrentTutorial = eTutorial.BRIDGE_3;
                break;
            case TutorialSteps.TUTORIAL_BRIDGE_4:
                Context.CurrentTutorial = eTutorial.BRIDGE_4;
                break;
            case TutorialSteps.TUTORIAL_BRIDGE_5:
                Context.CurrentTutorial = eTutorial.BRIDGE_5;
                break;
            default:
                Context.CurrentTutorial = eTutorial.BRIDGE_1;
                break;
        }
    }

    /// <summary>
    /// Runs on every assignment of Context.CurrentTutorial: records the step and stores the step
    /// and the full key on the server.
    /// </summary>
    public void SaveStateTutorial()
    {
        mKeys.Add(Context.CurrentTutorial);
        DefineVariable(StateVariable, ((int)Context.CurrentTutorial).ToString(CultureInfo.InvariantCulture));
        DefineVariable(KeyVariable, GetFullKey());
    }

    private static void DefineVariable(string name, string value)
    {
        if (Context.ConnectionManager == null)
        {
            return;
        }
        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        if (connection.IsLogined)
        {
            connection.OtherService.DefineVariable(name, value);
        }
    }

    /// <summary>
    /// The scene where the current step takes place.
    /// </summary>
    public string GetLevelName()
    {
        return GetLevelName(Context.CurrentTutorial);
    }

    private static string GetLevelName(eTutorial step)
    {
        string name = step.ToString();
        if (name.StartsWith("HANGAR_") || name.StartsWith("TUTORIAL_REPAIR"))
        {
            return "Hangar";
        }
        if (name.StartsWith("RESEARCH_"))
        {
            return "Research";
        }
        if (name.StartsWith("PRODUCTE_"))
        {
            return "Production";
        }
        if (name.StartsWith("TERMINAL_"))
        {
            return "Terminal";
        }
        if (name.StartsWith("PREPARATION_MISSION_"))
        {
            return "MissionPreparation";
        }
        return "Bridge";
    }

    #endregion

    #region driving the steps

    /// <summary>
    /// Applies the current step: the screen's handler first, then, in the tutorial's scenes, this
    /// controller's part of the step (message, next step, scene change or tutorial mission).
    /// </summary>
    public void InitTutorialKey()
    {
        Action action = OnActionInitTutorialKey;
        if (action != null)
        {
            var owner = action.Target as UnityEngine.Object;
            // A handler left by a screen of an unloaded scene is not called.
            if (ReferenceEquals(owner, null) || owner != null)
            {
                action();
            }
        }
        eTutorial step = Context.CurrentTutorial;
        if ((Context.IsActiveTutorial || step == eTutorial.PROMOCODE_TUTORIAL)
            && Array.IndexOf(TutorialLevels, Application.loadedLevelName) >= 0)
        {
            Drive(step);
        }
    }

    private void Drive(eTutorial step)
    {
        if (mPending == step)
        {
            return;
        }
        int mission = MissionNumber(step);
        if (mission > 0)
        {
            GotoMission(step, mission);
            return;
        }
        if (Application.loadedLevelName != GetLevelName(step))
        {
            if (!mRedirecting)
            {
                mRedirecting = true;
                StartCoroutine(Redirect(Application.loadedLevelName));
            }
            return;
        }

        eTutorial next;
        if (AfterMessage.TryGetValue(step, out next))
        {
            Say(step);
            Later(step, () => SetTutorialKey(next));
        }
        else if (AtOnce.TryGetValue(step, out next))
        {
            Say(step);
            if (step == eTutorial.PREPARATION_MISSION_1)
            {
                // Each visit to the preparation screen starts with nothing selected.
                mKeys.Remove(Tutorial_Select_Impact[0]);
                mKeys.Remove(Tutorial_Select_Warbot[0]);
            }
            SetTutorialKey(next);
        }
        else if (step == eTutorial.PROMOCODE_TUTORIAL)
        {
            Say(step);
            Later(step, () => SetTutorialKey(NextTutorialKey()));
        }
        else if (Array.IndexOf(Hints, step) >= 0)
        {
            Say(step);
        }
    }

    /// <summary>
    /// Opens the current step's scene a frame later, unless a screen has changed the scene
    /// meanwhile (as the terminal does right after it sets PREPARATION_MISSION_1).
    /// </summary>
    private IEnumerator Redirect(string fromLevel)
    {
        yield return null;
        mRedirecting = false;
        string level = GetLevelName(Context.CurrentTutorial);
        if (Application.loadedLevelName == fromLevel && level != fromLevel && MissionNumber(Context.CurrentTutorial) == 0)
        {
            Application.LoadLevel(level);
        }
    }

    private static int MissionNumber(eTutorial step)
    {
        switch (step)
        {
            case eTutorial.GOTO_MISSION_1: return 1;
            case eTutorial.GOTO_MISSION_2: return 2;
            case eTutorial.GOTO_MISSION_3: return 3;
            case eTutorial.GOTO_MISSION_4: return 4;
            default: return 0;
        }
    }

    private static readonly eTutorial[] BridgeAfterMission =
    {
        eTutorial.BRIDGE_2, eTutorial.BRIDGE_3, eTutorial.BRIDGE_4, eTutorial.BRIDGE_5
    };

    /// <summary>
    /// A finished tutorial mission moves on to the next bridge step (as PreloadingController and
    /// BridgeController do); otherwise the mission is announced and started.
    /// </summary>
    private void GotoMission(eTutorial step, int mission)
    {
        mPending = step;
        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.TerminalService.GetCompletedMissions(missions =>
        {
            if (mPending != step || Context.CurrentTutorial != step)
            {
                return;
            }
            if (missions != null && missions.Contains("TUTORIAL_MISSION_" + mission))
            {
                mPending = null;
                SetTutorialKey(BridgeAfterMission[mission - 1]);
                return;
            }
            Say(step);
            Later(step, () => StartTutorialMission(step, mission));
        });
    }

    /// <summary>
    /// Starts TUTORIAL_MISSION_n with the player's warbots (at most five, as a mission takes) and
    /// opens the battle.
    /// </summary>
    private void StartTutorialMission(eTutorial step, int mission)
    {
        mPending = step;
        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.HangarService.GetHangarInfo((countSlots, warbots, warbotInfos) =>
        {
            if (Context.CurrentTutorial != step)
            {
                mPending = null;
                return;
            }
            // A warbot still in the constructor may not go on a mission: the start waits until it is completed.
            if (warbotInfos.Exists(info => info.Status == WarbotStatus.UNDER_CONSTRUCTION))
            {
                Later(step, () => StartTutorialMission(step, mission), 1f);
                return;
            }
            var newMission = new NewMissionDTO
            {
                MissionTypeId = "TUTORIAL_MISSION_" + mission,
                AccountId = PlayerContext.Account.Id,
                BotsToPlay = new List<GlobalBotInfo>(),
                Impacts = new List<ImpactInfoDTO>()
            };
            foreach (Warbot warbot in warbots)
            {
                if (newMission.BotsToPlay.Count < 5)
                {
                    newMission.BotsToPlay.Add(new GlobalBotInfo { BotName = warbot.Name, OwnerAccountId = PlayerContext.Account.Id });
                }
            }
            connection.BriefingService.StartMission(newMission, started =>
            {
                mPending = null;
                TempStorage.Put_MissionId(started.MissionId);
                Application.LoadLevel("Battle");
            }, restrictions =>
            {
                mPending = null;
                foreach (MissionRestriction restriction in restrictions)
                {
                    MsgBox.ShowInfo(Localization.Localize(restriction.Type.ToString()), MsgBoxButtons.OK, null);
                }
            });
        });
    }

    /// <summary>
    /// Shows the step's message (text id TUTORIAL_ + step name) in the header's message panel.
    /// </summary>
    private void Say(eTutorial step)
    {
        var panel = GetComponent<MainPanelObject>();
        if (panel != null)
        {
            panel.SendMessageNira("TUTORIAL_" + step, -1, null);
        }
    }

    private void Later(eTutorial step, Action then)
    {
        Later(step, then, MessageDelay);
    }

    private void Later(eTutorial step, Action then, float delay)
    {
        mPending = step;
        StartCoroutine(AfterDelay(step, then, delay));
    }

    private IEnumerator AfterDelay(eTutorial step, Action then, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (mPending != step)
        {
            yield break;
        }
        mPending = null;
        if (Context.CurrentTutorial == step)
        {
            then();
        }
    }

    #endregion
}
