/*
 * Runs a modal repair dialog. Init writes the gold, gas and ore costs, wires the buttons and shows
 * the window together with Mask. Choosing gold or gas/ore runs the matching callback, if set, and
 * then hides the window; both cancel controls only hide it.
 */
using System;

using Net.Galreto.Warbots.Model;
using UnityEngine;

public class RepairWindowController : MonoBehaviour
{
    public UILabel Gold;
    public UILabel Gas;
    public UILabel Ore;

    public WBUIImageButton GoldButton;
    public WBUIImageButton GasOreButton;
    public WBUIImageButton CancelButton;

    public GameObject ButtonCancel;

    public Action OnActionGasOre;
    public Action OnActionGold;

    public GameObject Mask;

    //Init

    public void Init(RepairCostDTO cost)
    {
        Gold.text = string.Empty + cost.GoldCost;
        Gas.text = string.Empty + cost.GasCost ;
        Ore.text = string.Empty + cost.OreCost ;

        // The gold, gas/ore and cancel buttons get their handlers here.
        UIEventListener.Get(GoldButton.gameObject).onClick = OnClickGoldButton;
        UIEventListener.Get(GasOreButton.gameObject).onClick = OnClickGasOreButton;
        UIEventListener.Get(CancelButton.gameObject).onClick = OnClickExit;
        // Two cancel objects share the exit handler; assigning with = replaces earlier handlers,
        // so repeated Init calls do not stack them.
        UIEventListener.Get(ButtonCancel.gameObject).onClick = OnClickExit;

        

        Active(true);

    }

    //events
    void OnClickExit(GameObject go)
    {
        Active(false);
    }


    void OnClickGasOreButton(GameObject go)
    {
        if (OnActionGasOre != null)
        {
            OnActionGasOre.Invoke();
        }
        Active(false);
    }

    void OnClickGoldButton(GameObject go)
    {
        if (OnActionGold != null)
        {
            OnActionGold.Invoke();
        }
        Active(false);
    }


    /// <summary>
    /// The window and Mask are shown or hidden together.
    /// </summary>
    void Active(bool active)
    {
        NGUITools.SetActive(this.gameObject, active);
        NGUITools.SetActive(Mask, active);
    }



    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
