/*
 * Wraps one dialog button. NGUI click and hover events on Button become a label colour change and
 * an OnClick call that carries this controller's GameObject, from which the slot type is read.
 */
using System;
using UnityEngine;

public class GameDialogButtonController : MonoBehaviour
{
    public GameObject Button;
    public UILabel Label;
    public Action<GameObject> OnClick;
    public GameDialogButtonsController.EnumButtons TypeButton;

    public void Init(GameDialogButtonsController.EnumButtons typeButton)
    {
        // Assignment replaces any earlier listener rather than adding one, so calling Init again
        // does not double the handlers.
        UIEventListener.Get(this.Button).onClick = onClick;
        UIEventListener.Get(this.Button).onHover = OnHover;
        this.TypeButton = typeButton;
    }

    public void SetTextButton(string text)
    {
        this.Label.text = text;
        this.Label.color = new Color(1f, 1f, 1, 1f);
    }

    public void SetActive(bool active)
    {
        NGUITools.SetActive(gameObject, active);
    }

    private void OnHover(GameObject go, bool state)
    {
        if (state)
        {
            // Hover tints the label, and leaving restores white, the same colour SetTextButton
            // sets.
            Label.color = new Color32(243, 184, 66, 255);
        }
        else
        {
            Label.color = new Color(1f, 1f, 1, 1f);
        }
    }

    private void onClick(GameObject go)
    {
        if (OnClick != null)
        {
            OnClick(gameObject);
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
