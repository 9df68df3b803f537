/*
 * Sets how many cells a UIGrid puts on each line so that they fit the clipping panel's width,
 * recomputing every frame, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GridManager : MonoBehaviour {

	public UIPanel Panel;
	public UIGrid Grid;
	public UICamera Camera;

	public float Padding;

	public void Start(){
		Update();
	}

	public void Update(){
		Vector4 clipRange = Panel.clipRange;
		float cellWidth = Grid.cellWidth;
		float panelWidht = (clipRange.z - Padding);
		// The count is truncated: a clip width of 500 with Padding 20 and cellWidth 100 gives 480
		// / 100, so 4 per line.
		int count = (int)(panelWidht / cellWidth);
		Grid.maxPerLine = count;

		Grid.Reposition();
	}

	public Bounds CalcBounds (Transform t){
		return NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, t);
	}
}
