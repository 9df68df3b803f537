/*
 * Every frame, in the editor too, sets this object's x scale to the horizontal gap between its
 * left bound and the target's left bound, minus RightPadding.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchToRightTransform : MonoBehaviour {

	public UICamera Camera;
	public Transform RightTransform;
	public float RightPadding;

	private void Start(){
		Update ();
	}

	private void Update () {
		var bounds = NGUIMath.CalculateRelativeWidgetBounds( Camera.transform, RightTransform );
		float rightX = bounds.min.x;
		
		Bounds childBounds = NGUIMath.CalculateRelativeWidgetBounds( Camera.transform, transform );
		float childX = childBounds.min.x;

		// Left bounds at -100 and 250 with a padding of 10 give an x scale of 350 - 10 = 340.
		float yes = Mathf.Abs(childX - rightX) - RightPadding;

		Vector3 oldScale = transform.localScale;

		transform.localScale = new Vector3(yes, oldScale.y, oldScale.z);
	}
}
