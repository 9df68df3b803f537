/*
 * Runs in the editor too. Each frame it sets a label's line width to the horizontal gap between
 * the label's left edge and RightTarget's right edge, minus RightPadding. For example, edges at
 * -100 and 150 with a padding of 10 give 240.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchUILabelInsideRight : MonoBehaviour {

  public UICamera Camera;
  public Transform RightTarget;
  public UILabel StretchTarget;
  public float LeftPadding;
  public float RightPadding;

  void Start () {
    Update();
  }
  
  void Update () {
    var rightBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, RightTarget);
    var right = rightBounds.max.x;
    
    var stretchBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, StretchTarget.transform);
    var left = stretchBounds.min.x;
    
    var width = Mathf.Abs(left-right);
    StretchTarget.lineWidth = (int)(width - RightPadding);
  }
}
