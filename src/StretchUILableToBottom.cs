/*
 * Every frame, also in the editor, caps a label's line count so it fits between the label's top
 * edge and the bottom edge of BottomTarget, both measured relative to the camera.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;

[ExecuteInEditMode]
public class StretchUILableToBottom : MonoBehaviour {

	public UICamera Camera;
	public Transform BottomTarget;
	public UILabel StretchTarget;

	private void Start() {
		Update();
	}

	private void Update() {
		var bottomBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, BottomTarget);
		var bottomY = bottomBounds.center.y - bottomBounds.size.y / 2;

		var stretchTargetBounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, StretchTarget.transform);
		var stretchTargetTopY = stretchTargetBounds.center.y + stretchTargetBounds.size.y / 2;

		Log.Debug("topY = {0}, bottomY = {1}", stretchTargetTopY, bottomY);

		var distance = Mathf.Abs(stretchTargetTopY - bottomY);

		// A distance of 160 with a label scale y of 20 gives 8 lines; a distance of 170 also gives
		// 8, because the cast truncates.
		var linesCount = (int) (distance / StretchTarget.transform.localScale.y);

		StretchTarget.maxLineCount = linesCount;

		Log.Debug("linesCount = {0}", linesCount);
	}
}
