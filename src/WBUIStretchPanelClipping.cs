/*
 * Resizes the clip range of the UIPanel on this object each frame to follow a container. The
 * container is a panel's clip rect (or the screen if that panel doesn't clip), otherwise a
 * widget's scaled rect, otherwise the UI camera's pixel rect. Style chooses how the container size
 * maps onto the clip size: scaled per axis by relativeSize, both axes taken from the height, or
 * keeping initialSize's aspect ratio while filling or fitting. Only the clip size changes, and
 * nothing happens while an attached animation is playing or when no container is found.
 */
using UnityEngine;

/// <summary>
/// Helper script that stretches the panel's clipping range within the bounds of its container.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/StretchPanelClipping")]
public class WBUIStretchPanelClipping : MonoBehaviour
{
    public enum Style
    {
        None,
        Horizontal,
        Vertical,
        Both,
        BasedOnHeight,
        FillKeepingRatio,
        FitInternalKeepingRatio,
    }

    public Camera uiCamera;
    public UIWidget widgetContainer;
    public UIPanel panelContainer;
    public Style style = Style.None;

    public Vector2 relativeSize = Vector2.one;
    public Vector2 initialSize = Vector2.one;

    Transform mTrans;
    UIRoot mRoot;
    Animation mAnim;
    Rect mRect;
    UIPanel _clipPanel;

    void Awake()
    {
        mAnim = animation;
        mRect = new Rect();
        mTrans = transform;
        // Update writes this panel's clipRange, so a UIPanel must sit on the same object.
        _clipPanel = GetComponent<UIPanel>();
    }

    void Start()
    {
        if (uiCamera == null)
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    void Update()
    {
        if (mAnim != null && mAnim.isPlaying)
            return;

        if (style != Style.None)
        {
            float adjustment = 1f;

            if (panelContainer != null)
            {
                if (panelContainer.clipping == UIDrawCall.Clipping.None)
                {
                    // Panel has no clipping -- just use the screen's dimensions
                    mRect.xMin = -Screen.width * 0.5f;
                    mRect.yMin = -Screen.height * 0.5f;
                    mRect.xMax = -mRect.xMin;
                    mRect.yMax = -mRect.yMin;
                }
                else
                {
                    // Panel is clipped -- use clipping rect
                    var clip = panelContainer.clipRange;
                    // clipRange holds the center in x and y and the size in z and w, so the corner
                    // is the center minus half the size: center 0 with width 400 gives x = −200.
                    mRect.x = clip.x - clip.z * 0.5f;
                    mRect.y = clip.y - clip.w * 0.5f;
                    mRect.width = clip.z;
                    mRect.height = clip.w;
                }
            }
            else if (widgetContainer != null)
            {
                Transform wt = widgetContainer.cachedTransform;
                Vector3 localScale = wt.localScale;
                Vector3 localPos = wt.localPosition;
                Vector3 relSize = (Vector3)widgetContainer.relativeSize;
                Vector3 pivotOffset = widgetContainer.pivotOffset;
                // Lowering pivotOffset.y by one and scaling both offsets by the widget's size in
                // local units turns the pivot into an offset from localPos.
                pivotOffset.y -= 1f;
                pivotOffset.x *= widgetContainer.relativeSize.x * localScale.x;
                pivotOffset.y *= widgetContainer.relativeSize.y * localScale.y;

                // Only mRect.width and mRect.height are used below, so this position has no effect
                // on the clip size.
                mRect.x = localPos.x + pivotOffset.x;
                mRect.y = localPos.y + pivotOffset.y;
                mRect.width = relSize.x * localScale.x;
                mRect.height = relSize.y * localScale.y;
            }
            else if (uiCamera != null)
            {
                // Screen-based coordinates
                mRect = uiCamera.pixelRect;
                var rect = uiCamera.rect;
                // Both dimensions are divided by the viewport's height fraction, so a camera
                // covering half the screen height yields twice its pixel size.
                mRect.height = mRect.height / rect.height;
                mRect.width = mRect.width / rect.height;

                // Only this branch reads the root's pixel adjustment, so the rescale below applies
                // only to camera-based sizing.
                if (mRoot != null) adjustment = mRoot.pixelSizeAdjustment;
            }
            else
                return;

            float x = mRect.width;
            float y = mRect.height;

            if (adjustment != 1f && y > 1f)
            {
                // Converts pixels into root units: activeHeight 720 with a height of 1440 gives a
                // factor of 0.5, so 2560×1440 becomes 1280×720.
                float screenFactor = mRoot.activeHeight / y;
                x *= screenFactor;
                y *= screenFactor;
            }

            // Starts from the current clip size, so any axis the style doesn't set keeps its
            // value.
            var cr = _clipPanel.clipRange;
            var crv = new Vector3(cr.z, cr.w, 0);
            if (style == Style.BasedOnHeight)
            {
                // Both axes scale with the height: relativeSize (1.5, 1) with a height of 720
                // gives 1080×720.
                crv.x = relativeSize.x * y;
                crv.y = relativeSize.y * y;
            }
            else if (style == Style.FillKeepingRatio)
            {
                var parentAspect = x / y;
                var initAspect = initialSize.x / initialSize.y;

                // Fill matches the side that makes the clip cover the container: initial 4:3
                // (1.33) inside 1280×720 (1.78) gives width 1280 and height 960.
                if (initAspect < parentAspect)
                {
                    var ratio = x / initialSize.x;
                    crv.x = x;
                    crv.y = initialSize.y * ratio;
                }
                else
                {
                    var ratio = y / initialSize.y;
                    crv.x = initialSize.x * ratio;
                    crv.y = y;
                }
            }
            else if (style == Style.FitInternalKeepingRatio)
            {
                var parentAspect = x / y;
                var initAspect = initialSize.x / initialSize.y;

                // Fit makes the opposite choice so the clip lies inside the container: the same
                // 4:3 inside 1280×720 gives height 720 and width 960.
                if (initAspect > parentAspect)
                {
                    var ratio = x / initialSize.x;
                    crv.x = x;
                    crv.y = initialSize.y * ratio;
                }
                else
                {
                    var ratio = y / initialSize.y;
                    crv.x = initialSize.x * ratio;
                    crv.y = y;
                }
            }
            else
            {
                // Only Horizontal, Vertical and Both reach this branch, and each scales only its
                // own axes by relativeSize.
                if (style == Style.Both || style == Style.Horizontal)
                    crv.x = relativeSize.x * x;

                if (style == Style.Both || style == Style.Vertical)
                    crv.y = relativeSize.y * y;
            }
            // Writes back the size alone; the center in x and y is unchanged.
            cr.z = crv.x;
            cr.w = crv.y;
            _clipPanel.clipRange = cr;
        }
    }
}
