/*
 * Integer stepper: clicks on the Plus and Minus objects change Value by Step, and each change is
 * written to the label and reported to ValueChanged. While Enable is false, clicks do nothing.
 * Unless BelowZero is set, a step that would go below zero is refused rather than clamped.
 */
using UnityEngine;
using System;

public class ValuePicker : MonoBehaviour
{
    public UILabel ValueLabel;
    public GameObject Plus;
    public GameObject Minus;
    private int _value;
    
    public Action<int> ValueChanged;

    public bool BelowZero = false;
    public bool Enable = true;
    public int Step = 1;

    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            ValueLabel.text = _value.ToString();
            if (ValueChanged != null)
                ValueChanged(_value);
        }
    }

    public void Start()
    {
        UIEventListener.Get(Plus).onClick = (go) => { PlusClick(); };
        UIEventListener.Get(Minus).onClick = (go) => { MinusClick(); };
    }

    void PlusClick()
    {
        if (!Enable)
            return;

        Value += Step;
    }

    void MinusClick()
    {
        if (!Enable)
            return;

        // With Step 5 and Value 3, the result 3 − 5 = −2 is refused, so Value stays 3 and does not
        // become 0.
        if ((Value - Step) < 0 && !BelowZero)
            return;

        Value -= Step;
    }

    public void Show()
    {
        NGUITools.SetActiveSelf(gameObject, true);
    }

    public void Hide()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }
}
