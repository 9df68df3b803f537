// Stand-in for NGUI 2.x layout: UIRoot, UIPanel, UIDrawCall, UITable, UIGrid, UIAnchor, UIStretch,
// UIDraggablePanel, UIDraggableCamera, UIDragCamera, UIDragPanelContents.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Height of the screen in UI units.
    /// </summary>
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    /// <summary>
    /// UI units per screen pixel.
    /// </summary>
    public float pixelSizeAdjustment
    {
        get { return (float)activeHeight / Screen.height; }
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        HardClip,
        AlphaClip,
        SoftClip,
    }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>
    /// Clip area in the panel's local space: centre x, centre y, width, height.
    /// </summary>
    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }
}

/// <summary>
/// Places its active children in a table, top to bottom and left to right, each cell as large as the
/// widest child of its column and the tallest of its row, plus padding on each side.
/// </summary>
public class UITable : MonoBehaviour
{
    /// <summary>
    /// Children per row; 0 puts them all in one row.
    /// </summary>
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool repositionNow;

    /// <summary>
    /// The active children in layout order (by name when sorted), as a new list.
    /// </summary>
    public List<Transform> children
    {
        get
        {
            var list = new List<Transform>();
            Transform t = transform;
            for (int i = 0; i < t.childCount; ++i)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf) list.Add(child);
            }
            if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            return list;
        }
    }

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> list = children;
        if (list.Count == 0) return;
        int cols = columns > 0 ? columns : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        var bounds = new Bounds[list.Count];
        var widths = new float[cols];
        var heights = new float[rows];
        for (int i = 0; i < list.Count; ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            Vector3 s = list[i].localScale;
            b = new Bounds(Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            bounds[i] = b;
            widths[i % cols] = Mathf.Max(widths[i % cols], b.size.x);
            heights[i / cols] = Mathf.Max(heights[i / cols], b.size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
            {
                int i = r * cols + c;
                Vector3 pos = list[i].localPosition;
                pos.x = x + padding.x - bounds[i].min.x;
                pos.y = y - padding.y - bounds[i].max.y;
                list[i].localPosition = pos;
                x += widths[c] + padding.x * 2f;
            }
            y -= heights[r] + padding.y * 2f;
        }
    }
}

/// <summary>
/// Places its active children on a grid of cellWidth by cellHeight cells, maxPerLine to a row.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>
    /// Cells per row; 0 puts them all in one row.
    /// </summary>
    public int maxPerLine;
    public bool sorted;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        var list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) list.Add(child);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < list.Count; ++i)
        {
            int col = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            list[i].localPosition = new Vector3(cellWidth * col, -cellHeight * row, list[i].localPosition.z);
        }
    }
}

/// <summary>
/// Keeps an object at a side of the screen. Nothing is drawn, so there is no screen to anchor to:
/// Update keeps the object where it is.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset = Vector2.zero;

    public void Update()
    {
    }
}

/// <summary>
/// Scales its object to the size of widgetContainer (its scale times its relative size), times
/// relativeSize, along the axes of style.
/// </summary>
public class UIStretch : MonoBehaviour
{
    public enum Style
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public Style style = Style.None;
    public UIWidget widgetContainer;
    public Vector2 relativeSize = Vector2.one;

    void Update()
    {
        if (widgetContainer == null || style == Style.None) return;
        Vector3 cs = widgetContainer.cachedTransform.localScale;
        Vector2 rs = widgetContainer.relativeSize;
        Vector3 scale = transform.localScale;
        if (style == Style.Horizontal || style == Style.Both) scale.x = cs.x * rs.x * relativeSize.x;
        if (style == Style.Vertical || style == Style.Both) scale.y = cs.y * rs.y * relativeSize.y;
        transform.localScale = scale;
    }
}

/// <summary>
/// Scrolls the contents of a clipped UIPanel on the same object: the object moves one way and the clip
/// range the other, so the clip area stays where it is on the screen.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>
    /// Axes the panel may scroll along.
    /// </summary>
    public Vector3 scale = new Vector3(0f, 1f, 0f);

    /// <summary>
    /// Scrolls to the relative position (0: left/top, 1: right/bottom) on the axes that scroll, where
    /// the content is larger than the clip area.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) return;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
        Vector4 clip = panel.clipRange;
        float cx = clip.x;
        float cy = clip.y;
        if (scale.x != 0f && b.size.x > clip.z)
            cx = Mathf.Lerp(b.min.x + clip.z * 0.5f, b.max.x - clip.z * 0.5f, x);
        if (scale.y != 0f && b.size.y > clip.w)
            cy = Mathf.Lerp(b.max.y - clip.w * 0.5f, b.min.y + clip.w * 0.5f, y);
        MoveClip(panel, cx - clip.x, cy - clip.y);
    }

    /// <summary>
    /// Moves the content back so that it fills the clip area (or, if smaller, lies inside it).
    /// Returns whether anything moved.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) return false;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
        Vector4 clip = panel.clipRange;
        float dx = Constrain(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f);
        float dy = Constrain(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f);
        if (dx == 0f && dy == 0f) return false;
        MoveClip(panel, dx, dy);
        return true;
    }

    static float Constrain(float contentMin, float contentMax, float clipMin, float clipMax)
    {
        bool larger = contentMax - contentMin >= clipMax - clipMin;
        if (larger ? clipMin < contentMin : contentMin < clipMin) return contentMin - clipMin;
        if (larger ? clipMax > contentMax : contentMax > clipMax) return contentMax - clipMax;
        return 0f;
    }

    void MoveClip(UIPanel panel, float dx, float dy)
    {
        Vector4 clip = panel.clipRange;
        panel.clipRange = new Vector4(clip.x + dx, clip.y + dy, clip.z, clip.w);
        transform.localPosition -= new Vector3(dx, dy, 0f);
    }
}

/// <summary>
/// A camera that scrolls over a part of the UI.
/// </summary>
public class UIDraggableCamera : MonoBehaviour
{
    /// <summary>
    /// Axes the camera may move along.
    /// </summary>
    public Vector2 scale = new Vector2(0f, 1f);

    /// <summary>
    /// Moves the camera by the wheel delta along its axes (a negative delta moves it up).
    /// </summary>
    public void Scroll(float delta)
    {
        transform.localPosition -= new Vector3(scale.x * delta, scale.y * delta, 0f);
    }

    /// <summary>
    /// Brings the camera back within its content. There is no view here to measure, so the camera
    /// stays where it is.
    /// </summary>
    public void RepositionNow()
    {
    }
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
}

public class UIDragPanelContents : MonoBehaviour
{
}
