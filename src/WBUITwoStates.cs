/*
 * Flips a sprite between two names. ChangeIndicator swaps the stored value between 1 and 2 and
 * applies it, so the first call shows SecondSprite.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class WBUITwoStates : MonoBehaviour
{
    public UISprite Base;
    public string FirstSprite;
    public string SecondSprite;

    private int val = 1;

    public void Start()
    {
    }

    /// <summary>
    /// Any value other than 1 selects SecondSprite; the argument is not stored in the field.
    /// </summary>
    public void Set(int val)
    {
        string cur = val == 1 ? FirstSprite : SecondSprite;

        Log.Debug("cur = " + cur);

        Base.spriteName = cur;
    }

    public void ChangeIndicator()
    {
        Log.Debug("val = " + val);

        if (val == 1)
        {
            val = 2;
        }
        else
        {
            val = 1;
        }

        Set(val);
    }    
}
