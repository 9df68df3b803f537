/*
 * Displays a reputation score as either a positive or a negative indicator. Setting Value clamps
 * it to the range MinValue..MaxValue and calls Refresh. Refresh shows the positive pair of child
 * objects with a plus-signed label, or the negative pair with the number, or hides all four at
 * zero. Start finds the four children by name, including inactive ones, and hides them; Refresh
 * uses the references that Start fills in.
 */
using Net.Galreto.Warbots.Logger;
using System;
using UnityEngine;

public class ReputationValue : MonoBehaviour
{
    [SerializeField]
    private long _value;

    public long MinValue = -20;

    public long MaxValue = 20;

    public long Value
    {
        get
        {
            Log.Debug(_value);
            return _value;
        }
        set
        {
            // With the default limits of -20 and 20, setting 35 stores 20, setting -50 stores -20,
            // and setting 7 stores 7.
            if (value < MinValue)
            {
                _value = MinValue;
            }
            else if (MaxValue < value)
            {
                _value = MaxValue;
            }
            else
            {
                _value = value;
            }
            Refresh();
        }
    }

    private GameObject _posColor;
    private GameObject _posValue;

    private GameObject _negColor;
    private GameObject _negValue;

    public void Start()
    {
        if (_posColor == null || _posValue == null || _negColor == null || _negValue == null)
        {
            _posColor = Find("PosColor");
            _posValue = Find("PosValue");

            _negColor = Find("NegColor");
            _negValue = Find("NegValue");

            NGUITools.SetActiveSelf(_negColor, false);
            NGUITools.SetActiveSelf(_negValue, false);
            NGUITools.SetActiveSelf(_posColor, false);
            NGUITools.SetActiveSelf(_posValue, false);
        }
        
    }

    private GameObject Find(string name)
    {
        GameObject output = null;
        // Passing true includes inactive children, so the objects are found even when already
        // hidden. The first exact name match wins, and a name that matches nothing throws.
        Transform[] objects = gameObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform obj in objects)
        {
            if (obj.name.Equals(name))
            {
                output = obj.gameObject;
                break;
            }
        }

        if (output == null)
        {
            throw new SystemException(string.Format("can't find GameObject with name '{0}'", name));
        }
        return output;
    }

    private void Refresh()
    {
        if (_value > 0)
        {
            NGUITools.SetActiveSelf(_negColor, false);
            NGUITools.SetActiveSelf(_negValue, false);
            NGUITools.SetActiveSelf(_posColor, true);
            NGUITools.SetActiveSelf(_posValue, true);
            // A value of 5 gives the label '+5'; the negative branch needs no sign added because
            // ToString already gives '-5'.
            _posValue.GetComponent<UILabel>().text = "+" + _value;
        }
        else if (_value < 0)
        {
            NGUITools.SetActiveSelf(_negColor, true);
            NGUITools.SetActiveSelf(_negValue, true);
            NGUITools.SetActiveSelf(_posColor, false);
            NGUITools.SetActiveSelf(_posValue, false);
            _negValue.GetComponent<UILabel>().text = _value.ToString();
        }
        else if (_value == 0)
        {
            NGUITools.SetActiveSelf(_negColor, false);
            NGUITools.SetActiveSelf(_posColor, false);
            NGUITools.SetActiveSelf(_negValue, false);
            NGUITools.SetActiveSelf(_posValue, false);
        }
    }
}
