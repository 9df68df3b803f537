/*
 * Stretches this object's y scale so that its top meets the top of Limit, with both tops measured
 * relative to the UICamera. Padding is then added to the result. The stretch runs in Start and
 * then every frame, in play or edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchToDown : MonoBehaviour
{
    private Transform
        Target
        ;

    public Transform
        Limit
        ;

    public UICamera
        Camera
        ; 

    public float
        Padding = -35
        ;

    void Start()
    {
        // Calling Update from Start applies the stretch before the first frame is drawn.
        Update();
    }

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
        if (Target == null || Limit == null)
        {
            return;
        }

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, Target);
        Bounds boundsLimit = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, Limit);



        // The top edge of each box is its center plus half its height.
        float normalY = boundsLimit.center.y + boundsLimit.size.y / 2f;
        float oldY = bounds.center.y + bounds.size.y / 2f;

        float stretchY = Mathf.Abs(oldY - normalY);

        Vector3 norm = Target.localScale;
        // If Limit's top is at 100 and this object's top is at -200, the gap is 300, so the y
        // scale becomes 300 - 35 = 265.
        Target.localScale = new Vector3(norm.x, stretchY + Padding, norm.z);

  
    }


}
