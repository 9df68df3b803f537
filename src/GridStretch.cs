/*
 * Sets the grid's per-line count from the Target's x scale divided by the cell width, then lays
 * the grid out again. Update does this once each time RepositionNow is set.
 */
using UnityEngine;

public class GridStretch : MonoBehaviour {

    public Transform
        Target
        ;
    public UIGrid
        Grid;
    public bool
        RepositionNow
        ;

    // Repositions to given transform
    public void Reposition()
    {
        if (Grid == null)
        {
            Grid = GetComponent<UIGrid>();
        }
        float width = Target.localScale.x;
        float cellWidth = Grid.cellWidth;
        // One cell is always left free. A width of 1000 with 200-wide cells gives 5 - 1 = 4 per
        // line, and a width of one cell up to just under two gives 0, which is then replaced by 1.
        int maxPerLine = (int)(width / cellWidth) - 1;
        if (maxPerLine == 0) maxPerLine = 1;
        Grid.maxPerLine = maxPerLine;
        Grid.Reposition();
    }

    public void Update()
    {
        if (RepositionNow)
        {
            Reposition();
            RepositionNow = false;
        }
    }
}
