/*
 * Runs once in the first LateUpdate, in play or edit mode, and the _updated flag stops any repeat.
 * It sets the object's y to half the panel's clip height plus offsetY. It moves the clip center to
 * minus that half plus offsetY and adds offsetX to x.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DragPanelToTop : MonoBehaviour
{
    public int offsetX;
    public int offsetY;


    UIPanel Panel;

    private bool _updated = false;

    public void LateUpdate()
    {
        if (_updated)
        {
            return;
        }
        if (Panel == null)
        {
            Panel = GetComponent<UIPanel>();
        }

        float clipUpY = Panel.clipRange.w;
        
        var half = clipUpY / 2;

        Vector3 pos = transform.localPosition;

        // With a clip height of 400 and offsetY 0, half is 200, so the object goes to y 200 and
        // the clip center y becomes -200.
        this.transform.localPosition = new Vector3(pos.x+offsetX, half + offsetY, pos.z);

        Vector4 clip = Panel.clipRange;
        Panel.clipRange = new Vector4(clip.x,-half+offsetY,clip.z,clip.w );
        _updated = true;
    }
}
