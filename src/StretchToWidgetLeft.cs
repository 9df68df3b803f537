/*
 * Runs in both edit mode and play mode, and on every Update widens Target so its left edge reaches
 * Left's left edge. CalcCenterCoords turns a widget's camera-relative bounds into the top-left
 * corner in screen-style coordinates, with y growing downward. The difference in x between the two
 * corners becomes Target's x scale.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

[ExecuteInEditMode]
public class StretchToWidgetLeft : MonoBehaviour
{
    public UnityEngine.Transform Target;
    public UnityEngine.Transform Left;
    public UICamera Camera;

    public bool RecalcNow;

    private void Start()
    {
        Update();
    }

    public Vector2 CalcCenterCoords(Transform t)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.Camera.transform, t);
        float x = bounds.center.x + Screen.width / 2 - bounds.size.x / 2;
        float y = Screen.height - (bounds.center.y + Screen.height / 2 + bounds.size.y / 2);
        float width = bounds.size.x;
        float height = bounds.size.y;
        return new Vector2(x, y);
    }

    public void Update()
    {
        Vector2 leftCenterCoords = CalcCenterCoords(this.Left.transform);
        Vector2 targetCenterCoords = CalcCenterCoords(this.Target.transform);

        // вычисление смещения
        float diffX = leftCenterCoords.x - targetCenterCoords.x;

        // увеличение ширины
        Vector3 currentSize = Target.transform.localScale;
        // For example, left edges at x 100 and 400 give an x scale of 305; the 5 extends the width
        // slightly past Left's edge.
        Target.transform.localScale = new Vector3(diffX + 5, currentSize.y, currentSize.z);
    }
}
