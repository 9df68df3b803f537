/*
 * Tints every widget under ColorParent, or under this object when ColorParent is unset, towards
 * the pressed colour while pressed and back on release. Init records each widget's starting
 * colour. OnPress tweens each recorded widget towards pressed or back to its recorded colour over
 * duration. On disable and enable, the recorded widgets have their colours restored and are
 * switched off or on, and Init then picks up newly found widgets.
 */
using Net.Galreto.Warbots.Logger;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button Color Changer changes the color of the widgets when you press.
/// </summary>

[AddComponentMenu("NGUI/Interaction/WB Button Color")]
public class WBUIButtonChilds : MonoBehaviour
{
    /// <summary>
    /// Group of widgets to apply the 'pressed' color.
    /// </summary>

    public GameObject ColorParent;

    /// <summary>
    /// Pressed color.
    /// </summary>

    public Color pressed = Color.grey;

    /// <summary>
    /// Duration of the transition to and from pressed state.
    /// </summary>

    public float duration = 0.2f;

    protected bool mStarted = false;
    private List<CashedColors> _listSprites = new List<CashedColors>();
    /// <summary>
    /// The struct's methods act through the widget reference, so calling them on the copy produced
    /// by foreach still changes the real widget.
    /// </summary>
    private struct CashedColors
    {
        public Color _startColor;
        public GameObject _object;
        public UIWidget _widget;
        public CashedColors(Color startColor, GameObject o, UIWidget widget)
        {
            _startColor = startColor;
            _object = o;
            _widget = widget;
        }

        public void ResetColor()
        {
            _widget.color = _startColor;
        }

        public void Disable()
        {
            _widget.enabled = false;
        }

        public void Enable()
        {
            _widget.enabled = true;
        }
    }

    private void Start()
    {
        if (!mStarted)
        {
            Init();
            mStarted = true;
        }
    }

    void OnDisable()
    {
        if (mStarted)
        {
            if (ColorParent != null)
            {
                foreach (CashedColors state in _listSprites)
                {
                    state.ResetColor();
                    state.Disable();
                }
                Init();
            }
        }
    }

    void OnEnable()
    {
        if (mStarted)
        {
            if (ColorParent != null)
            {
                foreach (CashedColors state in _listSprites)
                {
                    state.ResetColor();
                    state.Enable();
                }
                Init();
            }
        }
    }

    protected void Init()
    {
        if (ColorParent == null)
        {
            ColorParent = gameObject;
        }
        // Without the true argument, inactive children are skipped; widgets under hidden objects
        // are only recorded once a later Init finds them active.
        UIWidget[] widgets = ColorParent.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            // The Exists check keeps an already recorded widget from being added again, so its
            // starting colour is not replaced by a tinted one when Init runs again.
            if (!_listSprites.Exists(c => c._widget == widget))
                _listSprites.Add(new CashedColors(widget.color, widget.gameObject, widget));
        }
    }

    public virtual void OnPress(bool isPressed)
    {
        if (enabled)
        {
            // A press that arrives before Start builds the cache first; presses on a disabled
            // component are ignored by the enabled check above.
            if (!mStarted)
            {
                this.Start();
            }
            foreach (CashedColors state in _listSprites)
            {
                TweenColor.Begin(state._object, duration, isPressed ? pressed : state._startColor);
            }
        }
    }
}
