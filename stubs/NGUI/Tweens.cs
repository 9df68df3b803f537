// Stand-in for NGUI 2.x motion: IgnoreTimeScale, UITweener, TweenColor, SpringPanel, ActiveAnimation, Spin.
// All run on real time, as NGUI's do.
using AnimationOrTween;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    float mLastTime = -1f;

    /// <summary>
    /// Real seconds since the previous call (0 on the first).
    /// </summary>
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        float delta = mLastTime < 0f ? 0f : Mathf.Max(0f, now - mLastTime);
        mLastTime = now;
        return delta;
    }
}

/// <summary>
/// Runs its tween from 0 to 1 over duration seconds, then disables itself.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
    public float duration = 1f;

    float mFactor;

    public float tweenFactor
    {
        get { return mFactor; }
    }

    protected void Restart(float seconds)
    {
        duration = seconds;
        mFactor = 0f;
        UpdateRealTimeDelta();
        if (seconds <= 0f)
        {
            Sample(1f);
            enabled = false;
        }
        else
        {
            Sample(0f);
            enabled = true;
        }
    }

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + delta / duration) : 1f;
        Sample(mFactor);
        if (mFactor >= 1f) enabled = false;
    }

    protected abstract void Sample(float factor);
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    /// <summary>
    /// The colour of the widgets on this object.
    /// </summary>
    public Color color
    {
        get
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
            return widgets.Length > 0 ? widgets[0].color : to;
        }
        set
        {
            foreach (UIWidget w in GetComponents<UIWidget>()) w.color = value;
        }
    }

    protected override void Sample(float factor)
    {
        color = Color.Lerp(from, to, factor);
    }

    /// <summary>
    /// Tweens the colour of go's widgets from their current colour to color over duration seconds
    /// (at once if duration is 0).
    /// </summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor[] found = go.GetComponents<TweenColor>();
        TweenColor tween = found.Length > 0 ? found[0] : go.AddComponent<TweenColor>();
        tween.from = tween.color;
        tween.to = color;
        tween.Restart(duration);
        return tween;
    }
}

/// <summary>
/// Springs a draggable panel's position to target, shifting its clip range the other way; disables
/// itself on arrival.
/// </summary>
public class SpringPanel : IgnoreTimeScale
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
        if ((after - target).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector3 moved = after - before;
            Vector4 clip = panel.clipRange;
            panel.clipRange = new Vector4(clip.x - moved.x, clip.y - moved.y, clip.z, clip.w);
        }
    }
}

/// <summary>
/// Plays a legacy animation in a direction.
/// </summary>
public class ActiveAnimation : IgnoreTimeScale
{
    Direction mDirection = Direction.Forward;

    /// <summary>
    /// Activates the animation's object and plays the animation; Toggle reverses the last direction.
    /// </summary>
    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        if (anim == null) return null;
        NGUITools.SetActive(anim.gameObject, true);
        ActiveAnimation[] found = anim.GetComponents<ActiveAnimation>();
        ActiveAnimation aa = found.Length > 0 ? found[0] : anim.gameObject.AddComponent<ActiveAnimation>();
        if (playDirection == Direction.Toggle)
            playDirection = aa.mDirection == Direction.Forward ? Direction.Reverse : Direction.Forward;
        aa.mDirection = playDirection;
        aa.enabled = true;
        anim.Play();
        return aa;
    }
}

/// <summary>
/// Turns its object by rotationsPerSecond (in turns about each axis) every second.
/// </summary>
public class Spin : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

    void Update()
    {
        Vector3 r = rotationsPerSecond * (360f * Time.deltaTime);
        transform.localRotation = transform.localRotation * Quaternion.Euler(r.x, r.y, r.z);
    }
}
