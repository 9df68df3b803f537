/*
 * Each frame (also in the editor) sets a label's lineWidth to the horizontal distance from the
 * label's left edge to the target's left edge, minus RightPadding. Bounds are measured relative to
 * the camera. For example, label min.x 10, target min.x 250 and RightPadding 20 give 220; the cast
 * to int truncates fractions.
 */
using UnityEngine;
using Net.Galreto.Warbots;

[ExecuteInEditMode]
public class StretchUILabelToRight : MonoBehaviour
{
    public UICamera Camera;
    public Transform RightTarget;
    public UILabel StretchTarget;
    public float LeftPadding = 0;
    public float RightPadding = 0;

    // Use this for initialization
    void Start()
    {
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        var rtBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, RightTarget);
        var rtX = rtBounds.min.x;
        var stBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, StretchTarget.transform);
        var stX = stBounds.min.x;
        var tmpDist = (float)Mathf.Abs(stX - rtX);
        tmpDist -= RightPadding;
        StretchTarget.lineWidth = (int)tmpDist;
    }
}
