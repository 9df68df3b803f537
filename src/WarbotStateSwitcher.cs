/*
 * Toggles a warbot between the Go and Wait states with one button. Assigning State redraws the
 * icon at once. OnClick flips the state and then raises OnStateChange with the new value. OnPress
 * shows a pressed version of the current icon while held and restores the normal icon on release.
 */
using Net.Galreto.Warbots.Logger;
using System;
using UnityEngine;

public class WarbotStateSwitcher : MonoBehaviour
{
    public UISprite Background;

    private WarbotState _state;

    public System.Action<WarbotState> OnStateChange;

    public WarbotState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            UpdateSprite();
        }
    }

    private void Start()
    {
        UpdateSprite();
    }

    public void UpdateSprite()
    {
        // Any state other than Go or Wait leaves the sprite as it was.
        switch(_state)
        {
            case WarbotState.Go :
                Background.spriteName = "icon_go_01";
                break;
            case WarbotState.Wait :
                Background.spriteName = "icon_wait_01";
                break;
        }
    }

    public void OnClick()
    {
        // Assigning through the property rather than _state updates the icon before listeners are
        // told of the change.
        State = (State == WarbotState.Go ? WarbotState.Wait : WarbotState.Go);
        if (OnStateChange != null)
        {
            OnStateChange(State);
        }
    }

    public void OnPress(bool isDown)
    {
        if (isDown)
        {
            switch (_state)
            {
                case WarbotState.Go:
                    Background.spriteName = "icon_go_02";
                    break;
                case WarbotState.Wait:
                    Background.spriteName = "icon_wait_02";
                    break;
            }
        }
        else
        {
            UpdateSprite();
        }
    }
}
