/*
 * Swaps the target sprite to pressedSprite while pressed and back through UpdateImage on release,
 * calling MakePixelPerfect so the sprite takes its native size. isEnabled reflects the collider's
 * enabled flag: with no collider it reads false and setting it does nothing, and a real change
 * refreshes the image. Awake falls back to the first UISprite on this object or its children.
 */
using UnityEngine;

/// <summary>
/// This script can be used on buttons that have both 'normal' and 'pressed' sprites.
/// </summary>

[AddComponentMenu("NGUI/UI/WB Image Button")]
[ExecuteInEditMode]
public class WBUIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string pressedSprite;

    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col && col.enabled;
        }
        set
        {
            Collider col = collider;
            if (!col) return;

            if (col.enabled != value)
            {
                col.enabled = value;
                UpdateImage();
            }
        }
    }

    void Awake()
    {
        if (target == null) target = GetComponentInChildren<UISprite>();
    }

    void OnEnable()
    {
        UpdateImage();
    }

    void UpdateImage()
    {
        if (target != null)
        {
            if (isEnabled)
            {
                target.spriteName = normalSprite;
            }
            else
            {
                target.spriteName = normalSprite;
            }
            target.MakePixelPerfect();
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            target.spriteName = pressedSprite;
            target.MakePixelPerfect();
        }
        else
        {
            UpdateImage();
        }
    }
}
