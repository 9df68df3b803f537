/*
 * Scrollable text list drawn in an NGUI label. Each added string becomes a paragraph that is
 * wrapped into lines at the collider's width, and only the lines that fit the collider's height
 * are written to the label. CurrentScroll, from 0 to 1, selects which window of lines is shown,
 * and it is kept in sync with ScrollBar in both directions. FixedUpdate rewraps every paragraph
 * when the collider size changes, and the oldest paragraphs are dropped once maxEntries is
 * reached.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ionic.Syslog;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class WBUITextList : MonoBehaviour
{
    public enum Style
    {
        Text,
        Chat,
    };

    public UILabel textLabel;

    public Style style = Style.Chat;
    public int maxEntries = 50;
    public bool supportScrollWheel = true;

    /// <summary>
    /// 1 shows the last lines and 0 shows the first.
    /// </summary>
    private float _currentScroll = 1f;
    private Action<float> _currentScrollChanged;

    public float CurrentScroll
    {
        get
        {
            return _currentScroll;
        }
        set
        {
            _currentScroll = value;
            // Setting the value moves the scroll bar through _currentScrollChanged, which Awake
            // wires up.
            if (_currentScrollChanged != null)
                _currentScrollChanged(_currentScroll);
        }
    }

    protected class Paragraph
    {
        public string text;
        public string[] lines;
    }

    private float _maxHeight;
    private float _maxWidth;

    /// <summary>
    /// Wrapped text is split on newlines into strings of one line each.
    /// </summary>
    protected char[] mSeparator = new char[] { '\n' };

    protected List<Paragraph> mParagraphs = new List<Paragraph>();
    protected float mScroll = 0f;
    protected bool mSelected = false;
    protected int mTotalLines = 0;

    Collider _col;
    UIRoot _root;

    public void Clear()
    {
        mParagraphs.Clear();
        UpdateVisibleText();
    }

    public UIScrollBar ScrollBar;

    public void Add(string text)
    {
        Add(text, true);
    }

    protected void Add(string text, bool updateVisible)
    {
        Paragraph p = null;

        // Once the list is full, the oldest paragraph object is reused and moved to the end, so
        // the count stays at maxEntries.
        if (mParagraphs.Count < maxEntries)
        {
            p = new Paragraph();
        }
        else
        {
            p = mParagraphs[0];
            mParagraphs.RemoveAt(0);
        }

        p.text = text;
        mParagraphs.Add(p);

        if (textLabel != null && textLabel.font != null)
        {
            string se;
            // The wrap width is converted from root units into the label's own units by dividing
            // by its y scale.
            textLabel.font.WrapText(p.text, out se, 
                _maxWidth / textLabel.transform.localScale.y,
                textLabel.maxLineCount, textLabel.maxLineCount, textLabel.supportEncoding);

            p.lines = se.Split(mSeparator);

            // The total is recounted over all paragraphs because a reused paragraph may have had a
            // different line count.
            mTotalLines = 0;
            for (int i = 0, imax = mParagraphs.Count; i < imax; ++i)
                mTotalLines += mParagraphs[i].lines.Length;
        }
        if (updateVisible)
            UpdateVisibleText();
    }

    void Awake()
    {
        if (textLabel == null)
            textLabel = GetComponentInChildren<UILabel>();

        // Width 0 stops the label from wrapping on its own; wrapping is done in Add.
        if (textLabel != null)
            textLabel.lineWidth = 0;

        _col = collider;
        _root = NGUITools.FindInParents<UIRoot>(gameObject);

        ScrollBar.onChange = (sb) =>
        {
            CurrentScroll = sb.scrollValue;

            UpdateVisibleText();
        };
        _currentScrollChanged = (f) =>
        {
            ScrollBar.scrollValue = f;
        };

        var l = UIEventListener.Get(gameObject);
        l.onDrag += (go, delta) =>
        {
            Log.Debug(delta);
            // Every drag moves the scroll by 0.05 against the sign of its vertical delta, whatever
            // the delta's size; OnScroll then applies it only while the list is selected.
            OnScroll(Mathf.Sign(delta.y) * (-0.05f));
        };
    }

    void FixedUpdate()
    {
        // Collider size in UIRoot units. Changes trigger rewrapping of all paragraphs.
        var h = _col.bounds.size.y / _root.transform.localScale.y;
        var w = _col.bounds.size.x / _root.transform.localScale.x;
        // The approximate comparison avoids rewrapping over float noise; both sizes start at zero,
        // so the first FixedUpdate with a nonzero collider wraps everything.
        if (!Mathf.Approximately(_maxWidth, w) || !Mathf.Approximately(_maxHeight, h))
        {
            _maxHeight = h;
            _maxWidth = w;
            // Texts are copied first because Add rebuilds mParagraphs; passing false defers
            // drawing to the single call after the loop.
            var texts = mParagraphs.Select(p => p.text).ToList();
            mParagraphs.Clear();
            foreach (var t in texts)
                Add(t, false);
            UpdateVisibleText();
        }
    }

    void OnSelect(bool selected)
    {
        mSelected = selected;
    }

    protected void UpdateVisibleText()
    {
        if (textLabel != null)
        {
            UIFont font = textLabel.font;

            if (font == null) return;

            // Lines that fit on screen are the height divided by the label's scale, which acts as
            // the line height; before any height is known, the count is effectively unlimited.
            int linesOnScreen = _maxHeight > 0 ? Mathf.FloorToInt(_maxHeight / textLabel.cachedTransform.localScale.y) : 100000;
            // Lines skipped from the top: with 30 lines, 10 on screen and scroll 1, 20 are
            // skipped; at 0.5, 10 are skipped.
            int linesRemoved = Mathf.RoundToInt((mTotalLines - linesOnScreen) * CurrentScroll);

            // Clamps so the window doesn't run past the last line; when there are fewer lines than
            // the screen holds, the count comes out negative and skips nothing.
            if (linesOnScreen + linesRemoved > mTotalLines)
                linesRemoved = Mathf.Max(0, mTotalLines - linesOnScreen);

            StringBuilder final = new StringBuilder();
            int visible = 0;

            for (int i = 0, imax = mParagraphs.Count; i < imax; ++i)
            {
                var p = mParagraphs[i];

                for (int j = 0, jmax = p.lines.Length; j < jmax; ++j)
                {
                    string line = p.lines[j];

                    if (linesRemoved > 0)
                    {
                        --linesRemoved;
                        continue;
                    }

                    // Newlines go only between lines, so the text has no trailing break.
                    if (final.Length > 0) final.Append("\n");
                    final.Append(line);
                    ++visible;

                    if (visible >= linesOnScreen)
                        break;
                }

                if (visible >= linesOnScreen)
                    break;
            }

            textLabel.text = final.ToString();
        }
    }

    void OnScroll(float directionVal)
    {
        Log.Debug("directionVal = {0}", directionVal);
        // Reacts only while the list is selected and wheel support is on; the result is clamped to
        // 0..1, so a directionVal of 0.05 at scroll 1 gives 0.95.
        if (mSelected && supportScrollWheel)
        {
            float sv = CurrentScroll - directionVal;

            if (sv < 0f) sv = 0f;
            else if (sv > 1f) sv = 1f;
            CurrentScroll = sv;

            Log.Debug("_scroll = " + CurrentScroll);
            UpdateVisibleText();
        }
    }
}
