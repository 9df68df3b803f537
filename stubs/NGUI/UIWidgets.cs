// Stand-in for NGUI 2.x widgets: UIWidget, UISprite, UISlicedSprite, UILabel, UITexture, UIFont, UIAtlas.
// Widgets keep their state; nothing is drawn. Text is measured with a fixed metric: each character
// advances half the font size, each line is one font size high.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>
    /// Offset of the widget's top-left corner from its origin, in units of its size (x right, y up).
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    /// <summary>
    /// Size in the widget's local units; the transform's scale gives the size on the UI.
    /// </summary>
    public virtual Vector2 relativeSize
    {
        get { return Vector2.one; }
    }

    /// <summary>
    /// No art is loaded, so there is no pixel size to match: the scale stays as it is.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

/// <summary>
/// An atlas prefab; no sprite data is loaded.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
    }

    [HideInInspector] [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public virtual Type type
    {
        get { return Type.Simple; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// The sliced border of the sprite (left, bottom, right, top); no atlas data, so zero unless set.
    /// </summary>
    public Vector4 border
    {
        get { return mBorder; }
        set { mBorder = value; }
    }
}

public class UISlicedSprite : UISprite
{
    public override Type type
    {
        get { return Type.Sliced; }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    /// <summary>
    /// Scales the widget to the texture's size in pixels (when the texture has one).
    /// </summary>
    public override void MakePixelPerfect()
    {
        if (mTexture != null && mTexture.width > 0 && mTexture.height > 0)
            cachedTransform.localScale = new Vector3(mTexture.width, mTexture.height, 1f);
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None,
        Uncolored,
        Colored,
    }

    [SerializeField] int mSize = 16;

    /// <summary>
    /// Line height in pixels.
    /// </summary>
    public int size
    {
        get { return mSize; }
        set { mSize = value; }
    }

    static readonly Regex sColorCode = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

    /// <summary>
    /// Text without [rrggbb] and [-] colour codes.
    /// </summary>
    public static string StripSymbols(string text)
    {
        return string.IsNullOrEmpty(text) ? (text ?? string.Empty) : sColorCode.Replace(text, string.Empty);
    }

    /// <summary>
    /// Printed size relative to the font size: x is the longest line in em (half an em per
    /// character), y the number of lines.
    /// </summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        return Measure(text, encoding);
    }

    internal static Vector2 Measure(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripSymbols(text);
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
            if (line.Length > longest) longest = line.Length;
        return new Vector2(longest * 0.5f, lines.Length);
    }

    /// <summary>
    /// Wraps the text at word boundaries to lines of at most width pixels (at this font's size);
    /// height (pixels) and lines limit the line count when above zero. Returns false if text was cut.
    /// </summary>
    public bool WrapText(string text, out string finalText, float width, float height, int lines, bool encoding)
    {
        int maxChars = width > 0f ? Mathf.Max(1, Mathf.FloorToInt(width / (mSize * 0.5f))) : int.MaxValue;
        int maxLines = lines > 0 ? lines : int.MaxValue;
        if (height > 0f) maxLines = Mathf.Min(maxLines, Mathf.Max(1, Mathf.FloorToInt(height / mSize)));
        return Wrap(text, maxChars, maxLines, encoding, out finalText);
    }

    internal static bool Wrap(string text, int maxChars, int maxLines, bool encoding, out string finalText)
    {
        var result = new List<string>();
        bool complete = true;
        foreach (string paragraph in (text ?? string.Empty).Split('\n'))
        {
            var line = new StringBuilder();
            int lineLength = 0;
            foreach (string word in paragraph.Split(' '))
            {
                int wordLength = encoding ? StripSymbols(word).Length : word.Length;
                if (lineLength > 0 && lineLength + 1 + wordLength > maxChars)
                {
                    result.Add(line.ToString());
                    line.Clear();
                    lineLength = 0;
                }
                if (lineLength > 0)
                {
                    line.Append(' ');
                    lineLength++;
                }
                line.Append(word);
                lineLength += wordLength;
            }
            result.Add(line.ToString());
        }
        if (result.Count > maxLines)
        {
            result.RemoveRange(maxLines, result.Count - maxLines);
            complete = false;
        }
        finalText = string.Join("\n", result);
        return complete;
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    [HideInInspector] [SerializeField] UIFont mFont;
    [SerializeField] string mText = string.Empty;
    [SerializeField] int mLineWidth;
    [SerializeField] int mMaxLineCount;
    [SerializeField] bool mEncoding = true;
    [SerializeField] Effect mEffect = Effect.None;

    static UIFont sDefaultFont;

    /// <summary>
    /// The label's font; a label made without one (a placeholder) uses a shared default font, as a
    /// label made in the editor always has one.
    /// </summary>
    public UIFont font
    {
        get { return mFont != null ? mFont : sDefaultFont ?? (sDefaultFont = new UIFont()); }
        set { mFont = value; }
    }

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    /// <summary>
    /// Maximum line width in pixels (0: no wrapping).
    /// </summary>
    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }

    /// <summary>
    /// Maximum number of lines (0: any).
    /// </summary>
    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { mMaxLineCount = value; }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set { mEncoding = value; }
    }

    public Effect effectStyle
    {
        get { return mEffect; }
        set { mEffect = value; }
    }

    /// <summary>
    /// The text as shown: wrapped to lineWidth (a character is half the label's scale wide) and cut
    /// to maxLineCount lines.
    /// </summary>
    public string processedText
    {
        get
        {
            float scale = Mathf.Abs(transform.localScale.x);
            int maxChars = mLineWidth > 0 && scale > 0f ? Mathf.Max(1, Mathf.FloorToInt(mLineWidth / (scale * 0.5f))) : int.MaxValue;
            int maxLines = mMaxLineCount > 0 ? mMaxLineCount : int.MaxValue;
            string result;
            UIFont.Wrap(mText, maxChars, maxLines, mEncoding, out result);
            return result;
        }
    }

    public override Vector2 relativeSize
    {
        get
        {
            Vector2 size = UIFont.Measure(processedText, mEncoding);
            return new Vector2(Mathf.Max(size.x, 0.5f), Mathf.Max(size.y, 1f));
        }
    }
}
