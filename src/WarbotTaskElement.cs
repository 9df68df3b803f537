/*
 * A selectable task tile. Select and Deselect set State and show or hide Border. A click resets
 * Base to the Normal sprite and passes this element to OnChangeState without changing State
 * itself, so the listener decides the selection.
 */
using UnityEngine;
using System;

public class WarbotTaskElement : MonoBehaviour
{
    public UISprite Base;
    public UISprite Border;

    public string Normal;
    public string Pressed;

    public bool State;

    public Action<WarbotTaskElement> OnChangeState;

    public void Select()
    {
        State = true;
        NGUITools.SetActiveSelf(this.Border.gameObject, true);
    }

    public void Deselect()
    {
        State = false;
        NGUITools.SetActiveSelf(this.Border.gameObject, false);
    }

    public void OnClick()
    {
        UpdateSprite();
        if (OnChangeState != null)
        {
            OnChangeState(this);
        }
    }

    public void UpdateSprite()
    {
        Base.spriteName = Normal;
    }

    public void OnPress()
    {
    }
}
