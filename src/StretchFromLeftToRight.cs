/*
 * Every frame, in the editor too, sets this object's x scale to the distance from its left bound
 * to the right screen edge, multiplied by K.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchFromLeftToRight : MonoBehaviour {

	public UICamera Camera;
	public float RightPadding;

	public float K = 1.15f;

	private Transform _cachedTransform;

	private void Start(){
		Update ();
	}
	
	private void ReloadTransform(){
		_cachedTransform = transform;
	}

	private void Update () {
		if (_cachedTransform == null){
			ReloadTransform();
		}
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		// Converts screen pixels to UIRoot units: activeHeight 540 on a 1080-pixel screen gives
		// 0.5, so a width of 1920 becomes 960.
		float scale = (float)root.activeHeight / Screen.height;
		float currentWidth = Mathf.Ceil( Screen.width * scale );
		float currentHeight = Mathf.Ceil( Screen.height * scale );



		// The right screen edge is taken as half the width measured from the centre, 480 in that
		// example.
		float xMax = currentWidth / 2;

		Bounds childBounds = NGUIMath.CalculateRelativeWidgetBounds( Camera.transform, _cachedTransform );
		float dist = Mathf.Abs( childBounds.min.x - xMax );

		Vector3 oldScale = _cachedTransform.localScale;

		_cachedTransform.localScale = new Vector3(dist * K, oldScale.y, oldScale.z);
	}
}
