/*
 * Holds corner transforms, a column limit and padding for a table; UIDraggableCameraReposition
 * adds it and calls Reposition.
 */
using UnityEngine;

public class NewTableStretch : MonoBehaviour
{
    public Transform
        TopLeft
        ;
    public Transform
        BottomRight
        ;
    private UITable _table;
    public int
        MaxColumnsCount
        ;
    public Vector2
      Padding = Vector2.zero;

    private Vector2 savePading = Vector2.zero;

    public void Reposition()
    {
    }
}
