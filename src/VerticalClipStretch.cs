/*
 * Every frame, also in the editor, sets the panel's clip height to Parent's height relative to the
 * camera times Koef, keeping the clip centre and width; a height of 300 with Koef 0.5 gives 150.
 */
using Net.Galreto.Warbots.Logger;

using UnityEngine;

[ExecuteInEditMode]
public class VerticalClipStretch : MonoBehaviour {

	public UICamera Camera;

	public UIPanel Panel;

	public Transform Parent;

	public float Koef;

	public void Start() {
        Update();
	}

	public void Update() {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, Parent);
        var newHeight = bounds.size.y * Koef;
		var clipRange = Panel.clipRange;
		Panel.clipRange = new Vector4(clipRange.x, clipRange.y, clipRange.z, newHeight);

	}
}
