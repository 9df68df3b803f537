/*
 * Lays out child widgets in a grid inside the rectangle spanned by two corner objects, clips the
 * panel to that rectangle and scrolls the children vertically by drag, wheel and a decaying fling.
 * AddChild hooks input on a child and calls Sort. Sort measures one child, places all children
 * from that size, computes the scroll range and shows only the children near the rectangle. Update
 * continues the fling and redoes the layout when the top-left corner moves. mvChilds must be
 * non-null before AddChild, and Init ensures that.
 */
using System.Collections.Generic;
using UnityEngine;

public class WBPanel : MonoBehaviour {
    public GameObject TopLeft;
    public GameObject BottmRight;

    public int columns;
    public Vector2 padding = Vector2.zero;
    public Direction direction = Direction.Down;
    public DirectionX directionX = DirectionX.Right;
    
    public List<GameObject> mvChilds;
    /// <summary>
    /// Every child is laid out as if it had this size, which Sort takes from the first active child
    /// and scales by that child's localScale.
    /// </summary>
    private Vector3 SizeObject;
    private Vector3 PositionWidget;
    private Vector3 SizeWidget;

    /// <summary>
    /// The scrollable distance, content height minus visible height. It starts negative, so the bar
    /// stays hidden until Sort runs. At exactly zero the bar keeps its current active state.
    /// </summary>
    private float mMaxOffset = -1f;

    public UIScrollBar ScrollBar;

    public enum Direction {
        Down,
        Up
    }
    public enum DirectionX {        
        Right,
        Left
    }

    public void Init() {
        Reposition();
        if (mvChilds == null) {
            mvChilds = new List<GameObject>();
        }

        TimeDelta = 0;
    }

    public void Reposition() {
        PositionWidget = TopLeft.transform.localPosition;
        // For TopLeft x = -100 and BottmRight x = 150, SizeX = 100 + 150 = 250, the same as 150 -
        // (-100) from the other branch.
        float SizeX = PositionWidget.x < 0 ? Mathf.Abs(PositionWidget.x) + BottmRight.transform.localPosition.x : BottmRight.transform.localPosition.x - PositionWidget.x;
        float SizeY = PositionWidget.y > 0 ? PositionWidget.y - BottmRight.transform.localPosition.y : Mathf.Abs(BottmRight.transform.localPosition.y) - Mathf.Abs(PositionWidget.y);
        SizeWidget = new Vector3(SizeX, SizeY, 0);

        GetComponent<UIPanel>().clipRange = new Vector4(PositionWidget.x + SizeWidget.x / 2, PositionWidget.y - SizeWidget.y / 2, SizeWidget.x, SizeWidget.y);

        if (ScrollBar != null)
        {
            if (mMaxOffset < 0f)
            {
                ScrollBar.gameObject.SetActive(false);
            }
            else if (mMaxOffset > 0f)
            {
                ScrollBar.gameObject.SetActive(true);
            }
        }
    }

    void Update() {
        // The fling after release: TimeDelta holds the last drag step and moves toward zero by 50
        // units per second. At 60 frames per second, a step of 10 fades out in about 12 frames,
        // and a value within 0.5 of zero snaps to zero.
        if (!IsDraging && IsMovieng && TimeDelta != 0) {
            float rate = Time.deltaTime * 50;
            TimeDelta += TimeDelta > 0 ? -rate : rate;
            if (Mathf.Abs(TimeDelta) <= 0.5f) {
                TimeDelta = 0;
            }
            Movie(TimeDelta);
        }
        if (PositionWidget != TopLeft.transform.localPosition) {
            Reposition();
            Sort();
        }		
	}

    public void AddChild(GameObject go) {
        UIEventListener.Get(go).onDrag = OnDragable;
        UIEventListener.Get(go).onPress = OnPress;
        UIEventListener.Get(go).onDrop = OnDropled;
        UIEventListener.Get(go).onScroll = OnScroll;
        mvChilds.Add(go);
        Sort();
        // With Direction.Down the last child is the lowest. Its bottom below the clip bottom means
        // the content overflows, and only then does dragging move the content.
        Vector3 pos = mvChilds[mvChilds.Count-1].transform.localPosition;
        float bottomY = pos.y - SizeObject.y;
        float bottomClip = PositionWidget.y - SizeWidget.y;

        if (bottomY < bottomClip)
        {
            IsMovieng = true;
        }
        else
        {
            IsMovieng = false;
        }
    }

    private bool IsMovieng;
    private bool IsDraging;

    void OnScroll(GameObject go, float delta)
    {
        if (mMaxOffset > 0f)
        {
            // Only Sort with a ScrollBar makes mMaxOffset positive, so without a bar the wheel
            // does nothing.
            Movie(-delta * 400);
        }
    }

    public void DeleteOneChild(GameObject go) {
        mvChilds.Remove(go);
    }

    public void DeleteChild(GameObject go) {
        mvChilds.Remove(go);
        Sort();
    }

    public List<GameObject> GetChilds() {
        return mvChilds;
    }

    public int Count {
        get { return mvChilds.Count; }
    }

    void OnPress(GameObject go, bool state)
    {
        IsDraging = state;
    }

    void OnDropled(GameObject go, GameObject draggedObject)
    {
        IsDraging = false;
    }

    private float TimeDelta;

    /// <summary>
    /// The drag step is stored even when nothing moves, so a fling can continue from it on release.
    /// </summary>
    void OnDragable(GameObject go, Vector2 delta) {

        if (IsMovieng) {
            Movie(delta.y);
        }
        TimeDelta = delta.y;
        IsDraging = true;
    }

    public void Clear() {
        if (mvChilds == null) {
            return;
        }

		foreach (var item in mvChilds)
		{
            item.transform.parent = null;
            NGUITools.Destroy(item);
		}
        mvChilds.Clear();
        
		mMaxOffset = 0;
		
		if (ScrollBar != null)
		{
			ScrollBar.scrollValue = 0;
		}
    } 

    public void Sort() {
        if (mvChilds.Count <= 0) {
            return;
        }
        // Only the first active child is measured, and a label uses its relativeSize instead. If
        // no child is active, SizeObject keeps its earlier value.
        foreach (var item in mvChilds) {
            if (item.activeSelf) {
                var size = NGUIMath.CalculateRelativeWidgetBounds(item.transform).size;
                SizeObject = size;
                SizeObject.x *= item.transform.localScale.x;
                SizeObject.y *= item.transform.localScale.y;
                SizeObject.z *= item.transform.localScale.z;

                if (item.GetComponent<UILabel>())
                {
                    SizeObject.x = item.GetComponent<UILabel>().relativeSize.x * item.GetComponent<UILabel>().transform.localScale.x;
                    SizeObject.y = item.GetComponent<UILabel>().relativeSize.y * item.GetComponent<UILabel>().transform.localScale.y;
                }

                break;
            }
        }

        int Rows = 0;
        int Cols = 0;
        // A row fills until columns is reached (0 means no limit) or the next child would exceed
        // the width, then wraps. For SizeObject.x 50, padding.x 10 and width 200, the tests give
        // 110 and 170, both below 200, and then 230, so each row holds three children.
        foreach (var item in mvChilds) {
            var rect = NGUIMath.CalculateRelativeWidgetBounds(item.transform);
            item.transform.localPosition = GetPositionObject(Rows, Cols);
            if ((columns == 0) || (columns - 1 > Cols) ) {
                float fullObject = SizeObject.x + (Cols + 1) * (SizeObject.x + padding.x);
                if (fullObject < SizeWidget.x) {
                    Cols++;
                }
                else {
                    Cols = 0;
                    Rows++;
                }
            }
            else
            {
                Cols = 0;
                Rows++;
            }
        }

        mMaxOffset = 0f;
        CheckVisibleObject();
		if (ScrollBar != null)
		{
			Vector3 pos = mvChilds[mvChilds.Count - 1].transform.localPosition;
            float SizeClip = PositionWidget.y - padding.y;
            // h is the content height. For h = 500 and a clip height of 200, barSize is 0.4 and
            // mMaxOffset is 300.
            float h = Mathf.Abs(pos.y) + SizeClip + SizeObject.y;
            float viewableHeight = GetComponent<UIPanel>().clipRange.w;
            float barSize = viewableHeight / h;
            mMaxOffset = h - viewableHeight;

            ScrollBar.barSize = barSize;
			
            if (mMaxOffset < 0f)
            {
                ScrollBar.gameObject.SetActive(false);
            }
            else if (mMaxOffset > 0f)
            {
                ScrollBar.gameObject.SetActive(true);
            }
			
			ScrollBar.scrollValue = 0f;
		}		
    }

    /// <summary>
    /// Direction.Down steps rows downward from the top edge; Direction.Up starts one child plus
    /// padding above the bottom edge and steps upward. DirectionX.Right starts at the right edge
    /// and steps leftward; DirectionX.Left starts at the left edge and steps rightward.
    /// </summary>
    private Vector3 GetPositionObject(float Rows, float Cols) {
        Vector3 result = PositionWidget;
        float yOffset = Rows * (SizeObject.y + padding.y);
        float xOffset = Cols * (SizeObject.x + padding.x);

        if (direction == Direction.Up) {
            result += new Vector3(0, -SizeWidget.y + (padding.y + SizeObject.y) + yOffset, 0);
        }
        else {
            result += new Vector3(0, -padding.y - yOffset, 0);
        }

        if (directionX == DirectionX.Left) {
            result += new Vector3(padding.x + xOffset, 0, 0);
        }
        else {
            result += new Vector3(SizeWidget.x - (padding.x + SizeObject.x) - xOffset, 0, 0);
        }

        return result;
    }

    /// <summary>
    /// Needs at least one child. A negative delta is clamped so the first child stops on
    /// widgetBottom, and a positive delta so the last child stops on widgetTop. Each clamp also
    /// ends the fling. For a first child at 5, widgetBottom 0 and delta -8, the child would reach
    /// -3, so delta becomes -5 and the child lands on 0.
    /// </summary>
    public void Movie(float delta) {
        Vector3 FirstElement = mvChilds[0].transform.localPosition;
        Vector3 LastElement = mvChilds[mvChilds.Count - 1].transform.localPosition;
        Vector3 ponPosition = PositionWidget;
        float widgetTop = ponPosition.y - SizeWidget.y + (padding.y + SizeObject.y);
        float widgetBottom = ponPosition.y - padding.y;
        if (delta < 0) {
            FirstElement += new Vector3(0, delta, 0);
            if (FirstElement.y < widgetBottom) {
                delta = widgetBottom - (FirstElement.y + Mathf.Abs(delta));
                TimeDelta = 0;
            }
        }
        else
        {
            LastElement += new Vector3(0, delta, 0);
            if (LastElement.y > widgetTop) {
                delta = widgetTop - (LastElement.y - Mathf.Abs(delta));
                TimeDelta = 0;
            }
        }

        foreach (var item in mvChilds) {
            item.transform.localPosition += new Vector3(0, delta, 0);
        }

        CheckVisibleObject();

        if (ScrollBar != null && mMaxOffset > 0f) {
            // With mMaxOffset 300, a FirstElement 150 above widgetBottom gives a scroll value of
            // 0.5.
            ScrollBar.scrollValue = (1.0f / mMaxOffset) * (FirstElement.y - widgetBottom);
        }
    }

    /// <summary>
    /// A child whose span from Top down to Top minus SizeObject.y overlaps the band between clipTop
    /// and clipBottom is shown. A child wholly outside the band is hidden, and a child exactly on a
    /// limit keeps its state.
    /// </summary>
    private void CheckVisibleObject() {
        float clipTop = PositionWidget.y - SizeWidget.y + padding.y;
        float clipBottom = PositionWidget.y - padding.y;

        foreach (var item in mvChilds) {
            float Top = item.transform.localPosition.y;

            float Bottom = Top - SizeObject.y;
            bool active = item.activeSelf;
            if ((Bottom < clipBottom) && (Top > clipTop) && !active) {
                item.SetActive(true);
            }
            else if (Bottom > clipBottom && active) {
                item.SetActive(false);
            }
            else if (Top < clipTop && active) {
                item.SetActive(false);
            }
        }
    }
}
