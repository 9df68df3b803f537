/*
 * Keeps a label's line width equal to its panel's clip width plus Padding, cast to int; for
 * example, a clip of 420 with a Padding of -20 gives 400.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchUILabelToClipPanel : MonoBehaviour
{
    UILabel _label;
    public UIPanel Panel;
    public float Padding;

    void Start ()
    {
        Update();
    }

    void Update ()
    {
        if (_label == null)
        {
            _label = this.GetComponent<UILabel>();
        }

        _label.lineWidth = (int) (this.Panel.clipRange.z + Padding );
    }
}
