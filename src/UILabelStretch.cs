using UnityEngine;

/// <summary>
/// Keeps the line width of the label on this object at relativeSize.x of widgetContainer's width,
/// as UIStretch does for a widget's scale (a label is sized by its line width, not its scale).
/// </summary>
public class UILabelStretch : MonoBehaviour
{
    public UIWidget widgetContainer;
    public Vector2 relativeSize = Vector2.one;

    private UILabel mLabel;

    private void Update()
    {
        if (widgetContainer == null)
        {
            return;
        }
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
        }
        float width = widgetContainer.cachedTransform.localScale.x * widgetContainer.relativeSize.x * relativeSize.x;
        float scale = transform.localScale.x;
        mLabel.lineWidth = Mathf.RoundToInt(scale > 0 ? width / scale : width);
    }
}
