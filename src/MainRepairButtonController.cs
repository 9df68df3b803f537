/*
 * Shows the repair cost on a button and centres the label and the icon sprite as one group over
 * the background. Start hooks NGUI press and click events; the background sprite is swapped while
 * pressed, and OnAction runs on click.
 */
using System;
using UnityEngine;

public class MainRepairButtonController : MonoBehaviour
{ 
    public UILabel Label;
    public GameObject SpriteBackground;
    public GameObject SpriteImage;
    public Action OnAction;

    public void Init(long cost)
    {
        string txtVal = string.Empty + cost;
        // A cost of zero shows a placeholder instead of the number.
        if (cost == 0)
            txtVal = "... ";



        Label.text = Localization.Localize("BUTTON_REPAIR") + " : " + txtVal;
        Debug.Log("repairButton := " + Label.text);
        
        
        float dotOffset = 10;
        float labelW =  Label.relativeSize.x * Label.transform.localScale.x;
        
        
        Debug.Log("label size := " + labelW);

        // Worked layout: background scale 200, label width 100 and icon scale 20 give a group
        // width of 100 + 10 + 20 = 130. The label goes to x = 100 - 65 = 35 and the icon to x = 35
        // + 100 + 10 = 145.
        float spriteW = dotOffset + SpriteImage.transform.localScale.x;
        float sumW = labelW + spriteW;
        
        float spriteBackgroundW = SpriteBackground.transform.localScale.x;
        float offset = spriteBackgroundW / 2 - sumW / 2;
        float off2 = offset + labelW + dotOffset;
        
        
        Debug.Log("f := " + labelW + " of := " + spriteW + " off := " + sumW + " offf := " + spriteBackgroundW + " offff := " + offset + " op := " + off2);

        //coords of label - посередине
        //значек сбоку 10px

        Vector3 mask = Label.transform.localPosition;
        mask.x = offset;
        Vector3 maskSprite = SpriteImage.transform.localPosition;
        maskSprite.x = off2;

        Label.transform.localPosition = mask;
        SpriteImage.transform.localPosition = maskSprite;
    }

    void OnPressed(GameObject go, bool state)
    {
        if (state)
        {
            SpriteBackground.GetComponent<UISprite>().spriteName = "button_main_01";
        }
        else
        {
            SpriteBackground.GetComponent<UISprite>().spriteName = "button_main_00";
        }
    }

    void OnClicked(GameObject go)
    {
        if (OnAction != null)
        {
            OnAction.Invoke();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Assigning with = replaces any earlier handlers on this object rather than adding to
        // them.
        UIEventListener.Get(gameObject).onPress = OnPressed;
        UIEventListener.Get(gameObject).onClick = OnClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
