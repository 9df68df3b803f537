using Net.Galreto.Warbots.Logger;
using UnityEngine;

[ExecuteInEditMode]
public class UILabelInClipPanelStretch : MonoBehaviour {

	public UICamera Camera;
	public UIPanel Panel;
	public UILabel Label;
    public float LeftPadding;

	private void Start() {
		Update();
	}

	private void Update() {
		var clipRange = Panel.clipRange;

		// clipRange holds centre x, y and width, height. Centre 0, width 400 and padding 10 give
		// left -190 and line width 390.
		var left = clipRange.x - clipRange.z / 2 + LeftPadding;

        var old = Label.transform.localPosition;
        Label.transform.localPosition = new Vector3(left, old.y, old.z);
        Label.lineWidth = (int)(clipRange.z - LeftPadding);
	}
}
