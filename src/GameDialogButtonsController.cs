/*
 * Groups the four dialog buttons and sets their text and visibility by slot. A click on any of
 * them becomes an OnClickButton call with that slot's enum value. Init must run before
 * HideAllButton or SetText, since both index the list it builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDialogButtonsController : MonoBehaviour 
{
    public GameDialogButtonController Left_Top_Button;
    public GameDialogButtonController Left_Bottom_Button;
    public GameDialogButtonController Right_Top_Button;
    public GameDialogButtonController Right_Bottom_Button;
    private List<GameDialogButtonController> mvButtons;

    public Action<EnumButtons> OnClickButton;

    public enum EnumButtons { Left_Top_Button, Left_Bottom_Button, Right_Top_Button, Right_Bottom_Button }

    /// <summary>
    /// Buttons are added in enum order, so list index i and (EnumButtons)i name the same slot.
    /// </summary>
    public void Init()
    {
        mvButtons = new List<GameDialogButtonController>();
        mvButtons.Add(Left_Top_Button);
        mvButtons.Add(Left_Bottom_Button);
        mvButtons.Add(Right_Top_Button);
        mvButtons.Add(Right_Bottom_Button);

        for (int i = 0; i < mvButtons.Count; i++)
        {
            mvButtons[i].Init((EnumButtons)i);
            mvButtons[i].OnClick = OnClick;
        }
    }

    public void HideAllButton()
    {
        foreach (var item in mvButtons)
        {
            item.SetActive(false);
        }
    }

    public void SetText(EnumButtons typeButton,string text)
    {
        // Setting text also shows the button, so after HideAllButton only the slots given text are
        // visible.
        mvButtons[(int)typeButton].SetTextButton(text);
        mvButtons[(int)typeButton].SetActive(true);
    }

    private void OnClick(GameObject gameObject)
    {
        if (OnClickButton != null)
        {
            OnClickButton(gameObject.GetComponent<GameDialogButtonController>().TypeButton);
        }
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
