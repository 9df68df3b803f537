using System;
using UnityEngine;

/// <summary>
/// The teleport toggle of a robot in the hangar constructor. A click asks for the opposite state
/// through OnClicked; the button changes only when SetStateButton brings the server's answer.
/// </summary>
public class TeleportationButtonController : MonoBehaviour
{
    public UILabel Label;
    public UISprite Background;

    public Action<bool> OnClicked;

    private bool mActive;

    public void Init()
    {
        UIEventListener.Get(gameObject).onClick = OnButtonClicked;
        SetStateButton(false);
    }

    public void SetStateButton(bool active)
    {
        mActive = active;
        Label.text = Localization.Localize(active ? "TELEPORTATION_ON" : "TELEPORTATION_OFF");
        Background.color = active ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
    }

    private void OnButtonClicked(GameObject go)
    {
        if (OnClicked != null)
        {
            OnClicked(!mActive);
        }
    }
}
