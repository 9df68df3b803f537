// Stand-in for NGUI 2.x input: UICamera (event state), UIEventListener, UIButton, UICheckbox, UIInput,
// UISlider, UIScrollBar, UIButtonMessage. Events arrive as messages (OnPress, OnClick, ...) sent by the player's console.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// The UI camera sending the current event.
    /// </summary>
    public static UICamera current;

    /// <summary>
    /// Screen position of the last touch or click.
    /// </summary>
    public static Vector2 lastTouchPosition = Vector2.zero;

    /// <summary>
    /// Nothing is drawn, so no UI collider is ever under a screen point.
    /// </summary>
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        return false;
    }
}

/// <summary>
/// A button made in the editor that calls a method of a target object on click, handing it the button.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (target != null && !string.IsNullOrEmpty(functionName))
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnDoubleClick()
    {
        if (onDoubleClick != null) onDoubleClick(gameObject);
    }

    void OnHover(bool isOver)
    {
        if (onHover != null) onHover(gameObject, isOver);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnScroll(float delta)
    {
        if (onScroll != null) onScroll(gameObject, delta);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    void OnDrop(GameObject go)
    {
        if (onDrop != null) onDrop(gameObject, go);
    }

    /// <summary>
    /// The listener of go, added if it has none.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener[] found = go.GetComponents<UIEventListener>();
        return found.Length > 0 ? found[0] : go.AddComponent<UIEventListener>();
    }
}

public class UIButton : MonoBehaviour
{
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;

    [SerializeField] bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}

public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);

    public OnSubmit onSubmit;

    /// <summary>
    /// The label showing the text (or defaultText while the text is empty), if set.
    /// </summary>
    public UILabel label;

    /// <summary>
    /// A read-only input takes no typing.
    /// </summary>
    public bool ReadOnly;

    [SerializeField] string mText = string.Empty;
    [SerializeField] string mDefaultText = string.Empty;
    bool mKeyboard;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Shows or hides the on-screen keyboard (no keyboard here: the state is only kept).
    /// </summary>
    public void ActiveKeyBoard(bool state)
    {
        mKeyboard = state;
    }

    void UpdateLabel()
    {
        if (label != null) label.text = mText.Length > 0 ? mText : mDefaultText;
    }
}

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;

    [SerializeField] float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (onValueChange != null) onValueChange(v);
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnScrollBarChange(UIScrollBar sb);

    public OnScrollBarChange onChange;

    [SerializeField] protected UISprite mBG;
    [SerializeField] protected UISprite mFG;
    [SerializeField] protected Direction mDir = Direction.Horizontal;
    [SerializeField] protected bool mInverted;
    [SerializeField] protected float mScroll;
    [SerializeField] protected float mSize = 1f;
    protected bool mIsDirty;

    public float scrollValue
    {
        get { return mScroll; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mScroll == v) return;
            mScroll = v;
            mIsDirty = true;
            if (onChange != null) onChange(this);
        }
    }

    public float barSize
    {
        get { return mSize; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mSize == v) return;
            mSize = v;
            mIsDirty = true;
            if (onChange != null) onChange(this);
        }
    }

    void Update()
    {
        if (mIsDirty) ForceUpdate();
    }

    /// <summary>
    /// Sizes and places the foreground (thumb) along the background by barSize and scrollValue.
    /// </summary>
    public virtual void ForceUpdate()
    {
        mIsDirty = false;
        if (mBG == null || mFG == null) return;
        Vector3 bg = mBG.cachedTransform.localScale;
        float val = mInverted ? 1f - mScroll : mScroll;
        if (mDir == Direction.Horizontal)
        {
            float w = bg.x * Mathf.Clamp01(mSize);
            mFG.cachedTransform.localScale = new Vector3(w, bg.y, 1f);
            mFG.cachedTransform.localPosition = new Vector3((bg.x - w) * val, 0f, 0f);
        }
        else
        {
            float h = bg.y * Mathf.Clamp01(mSize);
            mFG.cachedTransform.localScale = new Vector3(bg.x, h, 1f);
            mFG.cachedTransform.localPosition = new Vector3(0f, -(bg.y - h) * val, 0f);
        }
    }
}
