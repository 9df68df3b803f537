/*
 * Resizes its own transform to fill the area between two corner markers, keeping the texture's
 * aspect ratio, and recomputes only when that area changes.
 */
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

public class ControllerBackground : MonoBehaviour
{

	public GameObject TopLeft;
	public GameObject BottomRight;

	public UITexture texture;

	private Vector3 SizeWidget = Vector3.zero;

	void Start ()
	{
	}

	void Update ()
	{
		// The span is the sum of both corners' absolute local offsets. Width is measured but only
		// the height drives the scale.
		var x = Mathf.Abs (TopLeft.transform.localPosition.x) + Mathf.Abs (BottomRight.transform.localPosition.x);
		var y = Mathf.Abs (TopLeft.transform.localPosition.y) + Mathf.Abs (BottomRight.transform.localPosition.y);

		if (x != SizeWidget.x || y != SizeWidget.y) {
			SizeWidget = new Vector3 (x, y, 1);
			
			float texwidth = texture.mainTexture.width;
			float texheight = texture.mainTexture.height;
			var height = texheight;
			var percent = SizeWidget.y / (height / 100);
			// Example: a 1024×512 texture with a height of 256 gives percent = 256 / 5.12 = 50 and
			// k = 10.24 × 50 = 512.
			var k = (texwidth / 100) * percent;
			height = SizeWidget.y;
			
			transform.localScale = new Vector3 (k, height, 1);
		}
	}
}
