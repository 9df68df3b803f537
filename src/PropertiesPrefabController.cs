using System;
using UnityEngine;

/// <summary>
/// One stat row of the hangar's robot panel: the stat's name, its value and, while a candidate
/// module is previewed, the difference the module would make (green when it rises, red when it
/// falls). Like EnergyPrefabController, the check value follows the value until a preview sets it.
/// </summary>
public class PropertiesPrefabController : MonoBehaviour
{
    public UILabel Name;
    public UILabel Value;
    public UILabel Diff;

    private float mValue;
    private float mCheckValue;

    public void Init(WarbotInfoController.PropertiesEnum property, int value)
    {
        Name.text = Localization.Localize("HANGAR_PROPERTY_" + property);
        SetValue(value);
    }

    public void SetValue(float value)
    {
        mValue = value;
        Value.text = Format(value);
        Reset();
    }

    public void SetValueToCheck(float value)
    {
        mCheckValue = value;
        float diff = value - mValue;
        if (Math.Abs(diff) < 0.05f)
        {
            Diff.text = string.Empty;
        }
        else
        {
            Diff.text = (diff > 0 ? "[00FF00]+" : "[FF0000]-") + Format(Math.Abs(diff));
        }
    }

    public float GetValue()
    {
        return mValue;
    }

    public float GetCheckValue()
    {
        return mCheckValue;
    }

    public void Reset()
    {
        mCheckValue = mValue;
        Diff.text = string.Empty;
    }

    // Whole numbers without decimals, others with one, e.g. 90 and 12.5.
    private static string Format(float value)
    {
        return value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
    }
}
