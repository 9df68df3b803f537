/*
 * Every frame, in play or edit mode, finds a UICamera among the parents if none is set and uses
 * this object's transform as Target. It then measures the widget bounds relative to the camera and
 * logs a debug line.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

[ExecuteInEditMode]
public class ScrollToTop : MonoBehaviour
{
    public UICamera
        Camera
        ;

    private Transform
        Target
        ;

    private void Update()
    {
        if (Camera == null)
        {
            Camera = NGUITools.FindInParents<UICamera>(gameObject);
        }
        if (Target == null)
        {
            Target = transform;
        }

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, Target);
        Log.Debug("run");
    }

  

}
