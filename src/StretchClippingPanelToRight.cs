/*
 * Every frame, in the editor too, resizes a clipping panel horizontally so its width runs from the
 * panel's left edge to the left edge of a target transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchClippingPanelToRight : MonoBehaviour {

	public UICamera Camera;

	public UIPanel ClipPanel;
	public Transform RightTransform;

	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	public void Update () {
		Bounds transformBounds = Calc(RightTransform);
		float transformRightX = transformBounds.center.x - transformBounds.size.x / 2;

		Vector4 clipRange = ClipPanel.clipRange;
		float clipRectRightX = clipRange.x - clipRange.z / 2;

		float dist = Mathf.Abs(clipRectRightX-transformRightX);

		// The left edge stays fixed: a panel left edge of -200 and a target left edge of 100 give
		// width 300 and center -50.
		float newCenterX = clipRectRightX + dist / 2;
		ClipPanel.clipRange = new Vector4(newCenterX, clipRange.y, dist, clipRange.w);
	}

	public Bounds Calc(Transform t){
		return NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, t);
	}
}
