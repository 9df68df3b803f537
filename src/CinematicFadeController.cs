/*
 * Fades a full-screen sprite's alpha between 0 and 255 at 100 units per second, so a full fade
 * takes about 2.55 seconds, and reports the end through OnAction with true after a fade-in and
 * false after a fade-out.
 */
using UnityEngine;
using System;

public class CinematicFadeController : MonoBehaviour {

    bool mIsFade;
    /// <summary>
    /// True only while a fade is running in either direction; mIsFade gives the direction.
    /// </summary>
    bool mIsFadeIn;
    float mStepFade = 100;
    float mAlpha;

    public Action<bool> OnAction;// Eniem - Complete

	public void FadeIn()
    {
        mIsFade = true;
        mIsFadeIn = true;
        mAlpha = 0;
        SetAlpha();
        Debug.Log("Fade In");
    }

    public void FadeOut()
    {
        mIsFade = false;
        mIsFadeIn = true;
        mAlpha = 255;
        SetAlpha();
        Debug.Log("Fade out");
    }

    public void Init()
    {
        mIsFade = mIsFadeIn = false;
        mAlpha = 0;
        SetAlpha();
        Debug.Log("Start fade");
    }


    void Update () {

        if (!mIsFadeIn) return;

        if (mIsFade)
        {
            mAlpha += mStepFade * Time.deltaTime;
            if (mAlpha >= 255)
            {
                mAlpha = 255;
                mIsFadeIn = false;
            }
        }
        else
        {
            mAlpha -= mStepFade * Time.deltaTime;
            if (mAlpha <= 0)
            {
                mAlpha = 0;
                mIsFadeIn = false;
            }
        }

        // This fires once per fade. A callback that starts a new fade resets mAlpha first, so the
        // SetAlpha below draws the start value of the new fade.
        if (!mIsFadeIn)
        {
            if (OnAction != null) OnAction(mIsFade);
        }

        SetAlpha();
	}

    void SetAlpha()
    {
        GetComponent<UISprite>().color = new Color32(255, 255, 255, (byte)mAlpha);
    }
}
