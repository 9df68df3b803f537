/*
 * Acts as a checkbox built from sprites. Setting Checked to a new value changes the state, redraws
 * it and notifies OnStateChanged. Clicks toggle Checked, and a press swaps in a pressed background
 * until the next redraw.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class RememberPassword : MonoBehaviour
{
    public UISprite Background;
    private string NormalSpriteName;
    public string PressSpriteName;
    public UISprite Border;

    public UISprite Mark;

    private bool _checked = true;

    // event OnStatChanged
    public System.Action<bool> OnStateChanged;

    public bool Checked
    {
        set {
            // Setting the same value does nothing: there is no redraw and no event.
            if (_checked != value)
            {
                _checked = value;
                UpdateState();
                if (OnStateChanged != null)
                {
                    OnStateChanged(value);
                }
            }
        }
        get { return _checked; }
    }

    public InfoBubble Tip;

    public void Start()
    {
        // Read before any press so that the normal sprite can be restored later.
        NormalSpriteName = Background.spriteName;
        // Replaces any handler set before Start, so listeners must be assigned after it.
        OnStateChanged = delegate(bool val)
                             {
                                 Log.Debug("new val = " + val);
                             }
        ;
        UpdateState();
    }

    private void UpdateState()
    {
        // Both branches set the normal sprite, undoing any OnPress change.
        if (_checked)
        {
            Background.spriteName = NormalSpriteName;
            NGUITools.SetActiveSelf(Border.gameObject, true);
            NGUITools.SetActiveSelf(Mark.gameObject, true);
            Tip.InfoText = Localization.Localize("Remember_password");
            Tip.Show();
        }
        else
        {
            Background.spriteName = NormalSpriteName;
            NGUITools.SetActiveSelf(Border.gameObject, false);
            NGUITools.SetActiveSelf(Mark.gameObject, false);
            Tip.Hide();
        }
    }

    public void OnClick()
    {
        Log.Debug("on click");
        Checked = !Checked;
    }

    public void OnPress()
    {
        // Stays until UpdateState runs, which only happens on a state change or in Start.
        Background.spriteName = PressSpriteName;
    }
}
