/*
 * Every physics step sets the anchor's pixel offset from the grid's per-line count: (1, 1) for one
 * per line, half the Back width for even counts, and -150 for other counts.
 */
using UnityEngine;

public class ShiftGrid : MonoBehaviour
{
    public UIAnchor Anchor;
    public UIGrid Grid;
    public Transform Back;

    public void FixedUpdate()
    {
        if (Grid.maxPerLine == 1)
        {
            Anchor.pixelOffset = new Vector2(1f,1f);
        }
        else
        {
             if (Grid.maxPerLine % 2 == 0)
             {
                    // With a Back x scale of 300 this gives an offset of 150.
                    Anchor.pixelOffset = new Vector2(Back.localScale.x /2, 0);
             }
             else
             {
                 Anchor.pixelOffset = new Vector2(-150, 0);
             }

            
        }
    }
}
