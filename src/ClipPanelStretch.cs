/*
 * Keeps a UIPanel's horizontal clip range between two border objects, recomputing every frame (and
 * in the editor, through ExecuteInEditMode). Both borders' bounds are measured relative to the
 * camera transform. The clip width is the gap from the left border's left edge to the right
 * border's centre, minus both paddings. The clip centre starts halfway along that width and is
 * then moved by LeftPadding. When Text is set, the panel is left unchanged.
 */
using UnityEngine;
using Net.Galreto.Warbots;

[ExecuteInEditMode]
public class ClipPanelStretch : MonoBehaviour
{
	

    public GameObject LeftBorder;
    public GameObject RightBorder;
    public UICamera Camera;
    public UILabel Text;
    public UIPanel Panel;
    public float LeftPadding = 0;
    public float RightPadding = 0;

    // Use this for initialization
    void Start()
    {
        // Calls Update from Start so the clip range is correct before the first frame is drawn.
        Update();
    }

    // Update is called once per frame
    public void Update()
    {
        Bounds lbBounds = Calc(LeftBorder.transform);
        Bounds rbBounds = Calc(RightBorder.transform);

        if (Text != null)
        {
        }
        else if (Panel != null)
        {
            var clipRange = Panel.clipRange;        
            // Example: left border min.x -100, right border center.x 200, LeftPadding 10,
            // RightPadding 20: dist 300 becomes 270, the centre is -100 + 135 = 35, and adding
            // LeftPadding gives 45.
            float dist = Mathf.Abs(lbBounds.min.x - rbBounds.center.x);

            dist = dist - RightPadding - LeftPadding;

            float newCenter = lbBounds.min.x + (dist / 2.0f);
            if (newCenter > 0)
            {
                // LeftPadding is added whenever the centre is nonzero; a centre of exactly zero is
                // left as is.
                newCenter += LeftPadding;
            }
            else if (newCenter < 0)
            {
                newCenter += LeftPadding;
            }

            
            // Keeps the panel's existing y centre and height (w) and replaces only x and width.
            Panel.clipRange = new Vector4(newCenter, clipRange.y, dist, clipRange.w);
        }
    }

    public Bounds Calc(Transform t)
    {
        return NGUIMath.CalculateRelativeWidgetBounds(Camera.transform, t);
    }
}
