/*
 * Sizes a UIPanel's clip area to the bounds of Target, measured from the UI camera and widened by
 * the left and right padding. It runs in the editor as well as in play mode.
 */
using UnityEngine;

using Net.Galreto.Warbots.Logger;

[ExecuteInEditMode]
public class StretchMessages : MonoBehaviour
{
    public UIRoot uiRoot;
    public UICamera uiCamera;
    public GameObject Target;

    private UIPanel Panel;

    public bool UpdateIt;

    public float LeftPadding;
    public float RightPadding;

    void Start ()
    {
        Panel = GetComponent<UIPanel>();
        Log.Info("camera: " + NGUIMath.CalculateRelativeWidgetBounds (uiCamera.transform, Target.transform));
        Bounds cb = NGUIMath.CalculateRelativeWidgetBounds(uiCamera.transform, Target.transform);

        float w = cb.size.x;
        float h = cb.size.y;

        Log.Debug("w = {0}, h = {1}", w, h);
        Log.Debug("center = {0},{1}", cb.center.x, cb.center.y);
        var cr = Panel.clipRange;

        // The clip is centered on the panel's origin; for bounds of 400 by 300 with paddings of 10
        // on each side, the clip becomes 420 by 300.
        Panel.clipRange = new Vector4(0, 0, w + (LeftPadding + RightPadding), h);
        Log.Info("root: " + NGUIMath.CalculateRelativeWidgetBounds (uiRoot.transform, Target.transform));
    }

    void Update ()
    {
        if (UpdateIt)
        {
            Start ();
            UpdateIt = false;
        }
        Start();
    }
}
