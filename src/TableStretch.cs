/*
 * Sets the table's column count from the horizontal distance between two corner transforms and the
 * cell width, then lays the table out again. Update does this every frame when RepositionOnUpdate
 * is set and once more each time RepositionNow is set.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

public class TableStretch : MonoBehaviour
{
    public UITable Grid;
    public int CellWidth = 300;
    public Transform TopLeft;
    public Transform BottomRight;
    public bool RepositionNow;
    public bool RepositionOnUpdate;

    // Repositions to given transform
    public void Reposition()
    {
        if (Grid == null)
        {
            Grid = GetComponent<UITable>();
        }

        float width = Mathf.Abs(TopLeft.localPosition.x - BottomRight.localPosition.x);
        // A width of 1000 with 300-wide cells gives 3 - 1 = 2 columns, and a width of 300 to 599
        // gives 0, which is replaced by 1.
        int columns = (int) (width/CellWidth) - 1;
        Log.Debug("width = " + width);
        if (columns == 0) columns = 1;
        Grid.columns = columns;
        Grid.Reposition();
    }

    public void Update()
    {
        // When both flags are set, Reposition runs twice in the same frame.
        if (RepositionOnUpdate)
        {
            Reposition();
        }

        if (RepositionNow)
        {
            Reposition();
            RepositionNow = false;
        }
    }
}
