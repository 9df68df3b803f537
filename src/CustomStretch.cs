/*
 * Sizes and places this object from the distance between two anchor objects, in the editor too.
 * Awake runs Update at once so the layout applies before the first frame. Width is |TopLeft.x| +
 * |BottomRight.x|, minus the corner offsets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomStretch : MonoBehaviour
{
    public GameObject	TopLeft;
    public GameObject	BottomRight;
    public float		OffsetBottomRightToRight;
    public float		OffsetTopLeftToLeft;
    
    public Vector2		RelativeSize	= Vector2.one;
    public Vector2		Offset			= Vector2.zero;

    public Vector2		OffsetTopLeft	= Vector2.zero;
    public Vector2		OffsetBottomRight	= Vector2.zero;

    private Vector2		SaveRelativeSize= Vector3.zero;
    private Vector3		SizeWidget		= Vector3.zero;

    private void Awake()
    {
        Update();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        if (TopLeft == null || BottomRight == null)
        {
            return;
        }

        // Anchors on opposite sides of the origin: TopLeft (-300, 200) and BottomRight (300, -200)
        // give width 600 and height 400.
        float width = Mathf.Abs(TopLeft.transform.localPosition.x) + Mathf.Abs(BottomRight.transform.localPosition.x);
        float height = Mathf.Abs(TopLeft.transform.localPosition.y) + Mathf.Abs(BottomRight.transform.localPosition.y);

        SizeWidget = new Vector3(width - Offset.x, height - Offset.y, 1.0f);

        float posX = OffsetTopLeft.x;
        float posY = OffsetTopLeft.y;
        // With OffsetTopLeft (10, -5) and OffsetBottomRight (20, 5): scaleW = 600 - 20 - 10 = 570
        // and scaleH = 400 - (5 + 5) = 390.
        float scaleW = width - OffsetBottomRight.x - OffsetTopLeft.x;
        float scaleH = height - ( Mathf.Abs(OffsetBottomRight.y) + Mathf.Abs(OffsetTopLeft.y) );


        // A nonzero OffsetBottomRightToRight pins a fixed width to the right edge: with 100, posX
        // = 600 - (100 + 20) = 480 and scaleW = 100. OffsetTopLeftToLeft only fixes the width and
        // keeps posX at OffsetTopLeft.x.
        if (OffsetBottomRightToRight != 0)
        {
            posX = width - (OffsetBottomRightToRight + OffsetBottomRight.x);
            scaleW = OffsetBottomRightToRight;
        }
        else
        {
            if (OffsetTopLeftToLeft != 0)
            {
                scaleW = OffsetTopLeftToLeft;
            }
        }


        SaveRelativeSize = RelativeSize;

        // Z is forced to 1 for both position and scale.
        transform.localPosition = new Vector3(posX, posY, 1);
        transform.localScale = new Vector3(scaleW, scaleH, 1);
    }

}
