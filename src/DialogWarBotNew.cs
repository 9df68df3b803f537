/*
 * Shows a warbot picker whose slots are built one per frame. Init copies the warbot and info
 * lists, resets the selection count and sets IsInit. Update then creates a single slot per frame
 * until the list is used up. A slot is preselected if its uppercased name is in the list given to
 * SetSelectedWarbots. Clicks toggle slots within MaxSelectWarbot. The warehouse button gathers all
 * active slots, passes them to the callback, advances the tutorial if needed and hides the dialog
 * together with its mask and 3D view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;

public class DialogWarBotNew : MonoBehaviour {
	public GameObject Mask;
    public GameObject View3DWarbot;

    public GameObject InWarehouseButton;
    public GameObject CloseButton;

    public WBPanel WbPanel;
    public GameObject prefab;

    private GameObject CurrentObject;
    /// <summary>
    /// The default of 5 applies only until Init replaces it with the caller's limit.
    /// </summary>
    private int MaxSelectWarbot = 5;
    private int CurrentSelect;

    List<Warbot> mvWarbots;
    List<WarbotInfo> mvWarbotsInfo;

    /// <summary>
    /// Index is the next warbot to build, and IsInit stays true while slots are still pending.
    /// </summary>
    private int Index = 0;
    private bool IsInit;

    private List<string> mvSelectWarbots;
    private Action<List<HalfMode.PreparationMissionSlotNew>> OnActionCallBack;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Building one slot per frame spreads the work out. With three warbots, slots appear over
        // three frames, after which Index returns to 0 and IsInit turns off.
        if (IsInit)
        {
                if (mvWarbots.Count <= Index)
                {
                    Index = 0;
                    IsInit = false;
                    return;
                }

                Warbot warbots = mvWarbots[Index];
                // The info is matched by Name. When none is found, UpdateInfo is skipped and the
                // slot keeps its empty bars.
                WarbotInfo warbotInfo = mvWarbotsInfo.Find(info => info.Name == mvWarbots[Index].Name);

                GameObject items = (GameObject)NGUITools.AddChild(WbPanel.gameObject, this.prefab);
                items.GetComponent<HalfMode.PreparationMissionSlotNew>().Init(warbots, true);
                
                // Preselection compares the uppercased warbot name, so entries in the list must be
                // uppercase to match. The list also has to be set before the slot's frame comes
                // round.
                if(mvSelectWarbots!=null)
                    if (mvSelectWarbots.Contains(warbots.Name.ToUpper()))
                    {
                        // This goes through the normal toggle, so preselected slots count toward
                        // CurrentSelect and the limit.
                        this.OnClickItems(items);
                    }

                if (warbotInfo != null)
                {
                    items.GetComponent<HalfMode.PreparationMissionSlotNew>().UpdateInfo(warbotInfo);
                }
                UIEventListener.Get(items).onClick = this.OnClickItems;
                WbPanel.AddChild(items);

                Index++;
           
                if(mvWarbots.Count <= Index)
                {
                    Index = 0;
                    IsInit = false;
                }
            }
	}

    public void Show(bool Isshow)
    {
        NGUITools.SetActive(this.gameObject, Isshow);
        NGUITools.SetActive(this.Mask, Isshow);

        NGUITools.SetActive(this.View3DWarbot, Isshow);
    }

    /// <summary>
    /// Both lists are reused and refilled, and the panel is cleared. This lets Init be called again
    /// on the same dialog, restarting the frame-by-frame build from the first warbot.
    /// </summary>
    public void Init(List<Warbot> warbots, List<WarbotInfo> warbotInfos, int maxSelectWarbot, Action<List<HalfMode.PreparationMissionSlotNew>> onAction)
    {
        Show(true);

        OnActionCallBack = onAction;
        MaxSelectWarbot = maxSelectWarbot;
        
        CurrentSelect = 0;

        UIEventListener.Get(this.InWarehouseButton).onClick = OnClickInWarehouseButton;
        UIEventListener.Get(this.CloseButton).onClick = OnClickCloseButton;

        WbPanel.Init();
        WbPanel.Clear();

        Index = 0;
        IsInit = true;
        
        if(mvWarbots == null)
        {
            mvWarbots = new List<Warbot>();
        }
        mvWarbots.Clear();
        mvWarbots.AddRange(warbots);

        if (mvWarbotsInfo == null)
        {
            mvWarbotsInfo = new List<WarbotInfo>();
        }
        mvWarbotsInfo.Clear();
        mvWarbotsInfo.AddRange(warbotInfos);
    }

    public void SetSelectedWarbots(List<string> selectWarbots)
    {
        if(mvSelectWarbots == null)
        {
            mvSelectWarbots = new List<string>();
        }
        mvSelectWarbots.Clear();
        mvSelectWarbots.AddRange(selectWarbots);
    }

    /// <summary>
    /// Clicking an active slot deactivates it and lowers the count. Clicking an inactive slot
    /// raises the count. If that passes the limit, the count is clamped back and the click has no
    /// effect, except when the limit is 1: then the previously clicked slot is switched off and the
    /// new one on. With a limit of 2 and two slots active, a third click leaves everything
    /// unchanged.
    /// </summary>
    private void OnClickItems(GameObject go)
    {
        if (go.GetComponent<HalfMode.PreparationMissionSlotNew>().Active)
        {
            this.CurrentSelect--;
            go.GetComponent<HalfMode.PreparationMissionSlotNew>().Active = false;
        }
        else if(!go.GetComponent<HalfMode.PreparationMissionSlotNew>().Active)
        {
            this.CurrentSelect++;

            if(this.MaxSelectWarbot < this.CurrentSelect)
            {
                this.CurrentSelect = this.MaxSelectWarbot;
                if (this.MaxSelectWarbot == 1 && this.CurrentObject != null)
                {
                    this.CurrentObject.GetComponent<HalfMode.PreparationMissionSlotNew>().Active = false;
                    this.CurrentObject = go;
                    this.CurrentObject.GetComponent<HalfMode.PreparationMissionSlotNew>().Active = true;
                }
                return;
            }
            go.GetComponent<HalfMode.PreparationMissionSlotNew>().Active = true;
        }
        // CurrentObject holds the last slot toggled, which is the one swapped out when the limit
        // is 1.
        this.CurrentObject = go;
    }

    private void OnClickCloseButton(GameObject go)
    {
        this.Show(false);
    }

    private void OnClickInWarehouseButton(GameObject go)
    {
        // The selection is read back from the panel's children by their Active flag rather than
        // from CurrentSelect.
        List<GameObject> childs = this.WbPanel.GetChilds();
        List<HalfMode.PreparationMissionSlotNew> select = new List<HalfMode.PreparationMissionSlotNew>();
        
        foreach(var child in childs)
        {
            if (child.GetComponent<HalfMode.PreparationMissionSlotNew>().Active)
            {
                select.Add(child.GetComponent<HalfMode.PreparationMissionSlotNew>());
            }
        }
        
        if(OnActionCallBack != null)
        {
            OnActionCallBack(select);
        }

		// During the warbot step of the tutorial, the next step depends on whether the first
		// impact-selection key is already recorded. If it is, the tutorial ends; otherwise it
		// moves on to the impact step.
		if(Context.IsActiveTutorial && (Context.CurrentTutorial == TutorialController.eTutorial.PREPARATION_MISSION_1_SELECT_WARBOT))
		{
			TutorialController.eTutorial tutorialKey = Context.ServiceGO.GetComponent<TutorialController>().Tutorial_Select_Impact[0];
			
			if(Context.ServiceGO.GetComponent<TutorialController>().FindTutorialKey(tutorialKey))
			{
				Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_END_TUTORIAL);
			}
			else
			{
				Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1_NIRA_IMPACT);
			}
		}

        this.Show(false);
    }

}
