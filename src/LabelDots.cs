/*
 * Every frame, in the editor too, rebuilds Label.text as the localized or raw OriginalText
 * followed by enough dots to fill the label's line width. Widths are measured with the label's
 * font and scaled by the object's x scale.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LabelDots : MonoBehaviour
{
    private const string dot = ".";
    public UILabel Label;
    public string OriginalText;
    private UIFont _font;
    public bool Localize = true;


    public int LineWidth
    {
        set { Label.lineWidth = value; }
    }

    // Update is called once per frame
    private void Update()
    {
        if (Label == null)
            Label = this.GetComponent<UILabel>();
        if (_font == null)
            _font = Label.font;

        string s = Localize ? Localization.Localize(OriginalText) :  OriginalText;
        s += " ";
        int labelW = Label.lineWidth;
        int startSize = s.Length;
        float valWidth= _font.CalculatePrintedSize(s, true, UIFont.SymbolStyle.Colored).x*transform.localScale.x;
        float incWidth = labelW - valWidth;
        float dotWidth = _font.CalculatePrintedSize(dot, true, UIFont.SymbolStyle.Colored).x*transform.localScale.x;

        // Two dots are held back for the surrounding spaces: line width 300, text width 120 and
        // dot width 6 give round(180/6) - 2 = 28 dots. A negative count adds none.
        float dotCnt = Mathf.Round(incWidth/dotWidth) - 2;

        // add dots until str.width >= lineWidth
        for (int i = 0; i < dotCnt; i++)
        {
            s += dot;
        }

        s += " ";

        Label.text = s;
        
        
    }
}
