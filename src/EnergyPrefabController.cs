using System;
using UnityEngine;

public class EnergyPrefabController : MonoBehaviour
{
	//---------------------------------------------------------------
    public UISprite Background;
    public UILabel MaxEnergy;
    public UILabel CurrentEnergy;
    public UISprite EnergyFree;
    public UISprite Energy;
    public UISprite Bar;

    public UISprite Flash;
    private bool mActiveFlashBar = false;
    private float mAlpha = 0.0f;
    private bool mIsAlphaUp = false;

    private float mMaxEnergy;
    private int mMinEnergy = 0;
    private float mCurrentEnergy;

    //Save value
    private float mSaveCurrentEnergy;
    private float mSaveMaxEnergy;

    private WarbotInfoController.PropertiesEnum mEnergyEnum;
    private string mFreeEnergySpriteName;
    private string mFullEnergySpriteName;

    private int TeleportEnergy;

	public void Init(WarbotInfoController.PropertiesEnum energyEnum, int maxEnergy, int currentEnergy)
	{
        // Both stored values and the saved baseline start from the arguments; the label texts set
        // here are replaced by SetMaxEnergy and SetCurrentEnergy at the end.
        mMaxEnergy     = maxEnergy;
        mCurrentEnergy = currentEnergy;
        mMinEnergy = 0;

        mSaveMaxEnergy     = mMaxEnergy;
        mSaveCurrentEnergy = mCurrentEnergy;

        MaxEnergy.text     = maxEnergy.ToString();
        CurrentEnergy.text = currentEnergy.ToString();

        mEnergyEnum = energyEnum;
        mFreeEnergySpriteName = "indicator_energy_00";
        mFullEnergySpriteName = "indicator_energy_01";

        // Only energy and weight pick their own sprites; any other property keeps the energy
        // sprites set just above and leaves Background unchanged.
        switch (energyEnum)
        {
            case WarbotInfoController.PropertiesEnum.MAX_ENERGY:
                mFreeEnergySpriteName = "indicator_energy_00";
                mFullEnergySpriteName = "indicator_energy_01";
                Background.spriteName = "indicator_energy_frame_00";
                break;

            case WarbotInfoController.PropertiesEnum.MAX_WEIGHT:
                mFreeEnergySpriteName = "indicator_capacity_00";
                mFullEnergySpriteName = "indicator_capacity_01";
                Background.spriteName = "indicator_capacity_frame_00";
                break;
        }

        EnergyFree.spriteName = mFreeEnergySpriteName;
        Energy.spriteName     = mFullEnergySpriteName;
        
        SetMaxEnergy(maxEnergy);
        SetCurrentEnergy(currentEnergy);
	}
    
    public int GetTeleportEnergy()
    {
        return TeleportEnergy;
    }
    public void SetTeleportEnergy(int energy)
    {
        TeleportEnergy = energy;
    }

    /// <summary>
    /// Restores the bar to the baseline last stored by SetMaxEnergy and SetCurrentEnergy, undoing
    /// any SetCheck or SetCheckMaxEnergy preview.
    /// </summary>
    public void Reset()
    {
        SetMaxEnergy    (mSaveMaxEnergy);
        SetCurrentEnergy(mSaveCurrentEnergy);
    }

    /// <summary>
    /// Unlike SetCheckMaxEnergy, this also moves the baseline, so the label goes back to white.
    /// </summary>
    public void SetMaxEnergy(float maxEnergy)
    {
        mSaveMaxEnergy = maxEnergy;
        mMaxEnergy = maxEnergy;
        MaxEnergy.text = "[FFFFFF]" + mMaxEnergy;
    }

    /// <summary>
    /// Previews a maximum without touching the baseline and tints the label against it: with
    /// baseline 10, a value of 12 shows "[00FF00]12" and 8 shows "[FF0000]8".
    /// </summary>
    public void SetCheckMaxEnergy(float current)
    {
        mMaxEnergy = current;

        if (mMaxEnergy > mSaveMaxEnergy) MaxEnergy.text = "[00FF00]";
        else
        if (mMaxEnergy < mSaveMaxEnergy) MaxEnergy.text = "[FF0000]";
        else
        if (Math.Abs(mMaxEnergy - mSaveMaxEnergy) < Mathf.Epsilon) MaxEnergy.text = "[FFFFFF]";

        MaxEnergy.text += mMaxEnergy;
    }

    /// <summary>
    /// Returns the saved baseline, not the previewed value held for GetCheckValue.
    /// </summary>
    public float GetValue()
    {
        return mSaveCurrentEnergy;
    }
    /// <summary>
    /// Preview counterpart of SetCurrentEnergy: the label shows the value as given, but the bar is
    /// clamped to the maximum and flashes when the value exceeds it, while the baseline stays as it
    /// was.
    /// </summary>
    public void SetCheck(float current)
    {
        mCurrentEnergy = current;
        CurrentEnergy.text = current.ToString();

        if (mCurrentEnergy > mMaxEnergy)
        {
            mCurrentEnergy = mMaxEnergy;

            SetFlashImage(true);
        }
        else
        {
            // if no low energy the default sprite and off Flash.
            Energy.spriteName = mFullEnergySpriteName;
            SetFlashImage(false);
        }

        RecalculationPosition();
    }
    
    public float GetCheckMaxEnergy()
    {
        return mMaxEnergy;
    }
    public float GetCheckValue()
    {
        return mCurrentEnergy;
    }

	/// <summary>
	/// Same as SetCheck, but the value also becomes the baseline that Reset and GetValue use.
	/// </summary>
	public void SetCurrentEnergy(float current)
	{
        mCurrentEnergy = current;
        mSaveCurrentEnergy = current;
        CurrentEnergy.text = current.ToString();

        if (mCurrentEnergy > mMaxEnergy)
        {
            mCurrentEnergy = mMaxEnergy;

            SetFlashImage(true);
        }
        else
        {
            // if no low energy the default sprite and off Flash.
            Energy.spriteName = mFullEnergySpriteName;
            SetFlashImage(false);
        }

        RecalculationPosition();
	}

    public void SetFlashImage(bool active)
    {
        // Returning early when the state is unchanged keeps repeated calls from restarting the
        // pulse in Update.
        if (active == mActiveFlashBar) return;

        mActiveFlashBar = active;

        if (mActiveFlashBar) Energy.spriteName = "indicator_red_00";

        // Alpha restarts at zero in both cases, so turning the flash off also hides the Flash
        // sprite right away.
        mAlpha = 0.0f;
        mIsAlphaUp = true;
        Flash.color = new Color(1, 1, 1, mAlpha);
    }

    /// <summary>
    /// Scales the filled sprite to current / max of the empty sprite's height and puts Bar at its
    /// top: max 10, current 4 and height 200 give dy = 80.
    /// </summary>
    public void RecalculationPosition()
    {
        Vector3 position = EnergyFree.transform.localPosition;

        // A zero maximum is replaced by Epsilon and kept in the field, so the division below stays
        // finite.
        if (mMaxEnergy == 0.0f) mMaxEnergy = Mathf.Epsilon;

        float height = EnergyFree.transform.localScale.y;
        float dy = (1.0f / mMaxEnergy) * mCurrentEnergy * height;
        Energy.transform.localScale = new Vector3(Energy.transform.localScale.x, dy, 1);

        position.y += dy;
        Bar.transform.localPosition = position;
    }

	private void Start ()
	{	
	}
	
	/// <summary>
	/// While flashing, alpha moves at 4 per second between 0 and 1, so each rise or fall takes
	/// about 0.25 seconds.
	/// </summary>
	private void Update ()
	{
        if (mActiveFlashBar)
        {
            if (mIsAlphaUp)
            {
                mAlpha += Time.deltaTime * 4.0f;

                if (mAlpha >= 1)
                {
                    mAlpha = 1;
                    mIsAlphaUp = false;
                }
            }
            else
            {
                mAlpha -= Time.deltaTime * 4.0f;

                if (mAlpha <= 0)
                {
                    mAlpha = 0;
                    mIsAlphaUp = true;
                }
            }

            Flash.color = new Color(1, 1, 1, mAlpha);
        }
	}
}
