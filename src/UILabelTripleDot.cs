using UnityEngine;

/// <summary>
/// Cuts OriginalText to the width of Target and appends "..." when it does not fit.
/// </summary>
[ExecuteInEditMode]
public class UILabelTripleDot : MonoBehaviour {

    public UICamera UiCamera;
    public UILabel Label;
    public Transform Target;

    public string OriginalText;
    public int Pads;
    // Use this for initialization
    public void Start () {
	    if (Label == null)
        {
            Label = this.GetComponents<UILabel>()[0];
        }

        if (UiCamera == null)
        {
            UiCamera = NGUITools.FindCameraForLayer(this.Label.gameObject.layer).GetComponent<UICamera> ();
        }
	}
	
	// Update is called once per frame
	public void Update () {
        if (UiCamera == null
            || Label == null
            || Target == null
        )
        {
            return;
        }
        // Restoring the full text first lets processedText report how much fits at the new width.
        Label.text = OriginalText;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(UiCamera.transform, Target);
        float panelWidth = b.extents.x * 2f; //extents - половина ширины, поетому умножаем на 2

        // For example half-width 100 gives lineWidth 200 + Pads.
        Label.lineWidth = (int) panelWidth + Pads;

        // cut the text to what fits in the label and append ...
        var num = this.Label.processedText.Length;
        // The text is cut to the length that fits and "..." is added after it.
        if (num >= OriginalText.Length)
        {
            Label.text = OriginalText;
        }
        else
        {
            Label.text = OriginalText.Substring (0,num) + "...";
        }
	}
}
