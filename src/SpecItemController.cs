/*
 * Fills one spec row: the key goes through LabelDots on the Name label at a fixed width of 280
 * with localization on, and the value is shown as given.
 */
using UnityEngine;

public class SpecItemController : MonoBehaviour {

    public UILabel Name;
    public UILabel Value;

    public void Init(string key, string value)
    {
        LabelDots labelDots = Name.GetComponent<LabelDots>();
        labelDots.LineWidth = 280;
        labelDots.OriginalText = key;
        labelDots.Localize = true;
        Value.text = value;
    }
}
