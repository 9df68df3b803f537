/*
 * Shows numbers and text as labels that wait in a queue, then rise, drift and fade. Add merges a
 * numeric value into a recent same-sign queued entry, or queues a new entry through Create.
 * Entries come from a pool or a new label. Update moves one queued entry on screen about every
 * half second. It animates on-screen entries along the curves and stacks them so they don't
 * overlap. Finished entries go back to the pool. The game object destroys itself once nothing is
 * queued or shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Falling numbers in NGUI.
/// </summary>

public class HUDTextDrop : MonoBehaviour
{
    /// <summary>
    /// An entry's time is its creation time until Update shows it, then its show time. A numeric
    /// entry keeps its running total in val; other entries keep 0 there.
    /// </summary>
    protected class Entry
    {
        public float time;//Время создания
        public float stay;//Время жизни для отображения
        public float movementStart { get { return time + stay; } }//Время с которого начинается движение объекта.. т.е. absolute(FloatingText.)time + stay.
        public float offsetY;
        public float offsetX;
        public float val;
        public UILabel label;
    }

    private Transform _transform;
    public Transform Trans
    {
        get
        {
            if (_transform) return _transform;
            return _transform = GetComponent<Transform>();
        }
    }//cached transform property
	
    /// <summary>
    /// By default the vertical offset rises from 0 to 40 over 3 s, alpha fades from 1 to 0 between
    /// 1 s and 3 s, and scale grows from 0 to 1 within 0.25 s.
    /// </summary>
    public AnimationCurve offsetYCurve = new AnimationCurve( new Keyframe( 0f, 0 ), new Keyframe( 3f, 40 ) );
    public AnimationCurve offsetXCurve = new AnimationCurve( new Keyframe( 0f, 0 ), new Keyframe( 3f, 40 ) );
    public AnimationCurve alphaCurve = new AnimationCurve( new Keyframe( 1f, 1f ), new Keyframe( 3f, 0f ) );
    public AnimationCurve scaleCurve = new AnimationCurve( new Keyframe( 0f, 0.0f ), new Keyframe( 0.25f, 1f ) );
	
    public UIFont font;
    public UILabel.Effect effect;
	
    /// <summary>
    /// Each entry sits in one list: mList holds labels on screen, mWait holds the queue, and
    /// mUnused holds the hidden pooled labels.
    /// </summary>
    private List<Entry> mList = new List<Entry>();
    private List<Entry> mWait = new List<Entry>();
    private List<Entry> mUnused = new List<Entry>();
	
    /// <summary>
    /// Sorts by movementStart, earliest first, so mWait[0] is the next entry to show.
    /// </summary>
    private static int Comparison (Entry a, Entry b)
    {
        if (a.movementStart < b.movementStart) return -1;
        if (a.movementStart > b.movementStart) return 1;
        return 0;
    }

    /// <summary>
    /// Counts only queued entries; labels already animating in mList don't make this true.
    /// </summary>
    public bool isVisible { get { return (mWait.Count != 0); } }

    /// <summary>
    /// A pooled entry gets a fresh time, a new depth, an active label and zero offsets. A new entry
    /// gets a label with the font, effect and a tiny start scale. Both go to mWait, and the caller
    /// sets stay, color, val and text.
    /// </summary>
    Entry Create ()
    {
        if (mUnused.Count > 0)
        {
            Entry _e = mUnused[mUnused.Count - 1];
            mUnused.RemoveAt(mUnused.Count - 1);
			
            _e.time = Time.realtimeSinceStartup;
            _e.label.depth = NGUITools.CalculateNextDepth(gameObject);
            NGUITools.SetActive(_e.label.gameObject, true);
            _e.offsetY = 0f;
            _e.offsetX = 0f;
            mWait.Add(_e);
            return _e;
        }

        Entry _new = new Entry();
        _new.time = Time.realtimeSinceStartup;
        _new.label = NGUITools.AddWidget<UILabel>(gameObject);
        _new.label.name = counter.ToString();
        _new.label.effectStyle = effect;
        _new.label.font = font;
        _new.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);//Масштаб при появлении
        mWait.Add(_new);
        counter++;
        return _new;
    }
	
    private int counter = 0;
    /// <summary>
    /// Update calls this while walking mList backwards, so removing the entry does not skip any
    /// other entry.
    /// </summary>
    private void Delete (Entry ent)
    {
        mList.Remove(ent);
        mUnused.Add(ent);
        NGUITools.SetActive(ent.label.gameObject, false);
    }
	
    /// <summary>
    /// Add a new floating number to the queue.
    /// </summary>

    public void Add (object obj, Color c, float stayDuration = 0f)
    {
        if (!enabled) return;

        float time = Time.realtimeSinceStartup;

        // Additional numbers should just merge with the existing floating numbers
        bool isNumeric = false;
        float numericValue = 0f;
        // Only boxed float and int count as numeric; any other type, double included, is shown
        // with ToString.
        if ( obj is float )
        {
            isNumeric = true;
            numericValue = (float)obj;
        }
        else if ( obj is int )
        {
            isNumeric = true;
            numericValue = (int)obj;
        }

        if ( isNumeric )
        {
            if ( numericValue == 0f ) return;

            // Scans newest-first for a queued entry created within the last second with the same
            // sign. For example, a waiting -5 plus a new -3 becomes "-8" and no entry is added.
            // On-screen entries never merge.
            int i = mWait.Count;
            while ( i > 0 )
            {
                Entry ent = mWait[ --i ];

                if ( ent.time + 1f < time ) continue;
                // Non-numeric entries keep val at 0, so they are skipped.
                if ( ent.val == 0f ) continue;

                if ( ent.val < 0f && numericValue < 0f )
                {
                    ent.val += numericValue;
                    var intV = Mathf.RoundToInt( ent.val );
                    ent.label.text = intV.ToString( );
                    return;
                }

                if ( ent.val > 0f && numericValue > 0f )
                {
                    ent.val += numericValue;
                    var intV = Mathf.RoundToInt( ent.val );
                    ent.label.text = "+" + intV;
                    return;
                }
            }
        }

        // Create a new entry
        Entry ent2 = Create( );
        ent2.stay = stayDuration;
        ent2.label.color = c;
        ent2.val = numericValue;

        // The value is rounded for display, so 2.6 shows "+3" and -2.4 shows "-2".
        var intV2 = Mathf.RoundToInt( ent2.val );
        if ( isNumeric )
            ent2.label.text = ent2.val < 0 ? intV2.ToString( ) : "+" + intV2;
        else
            ent2.label.text = obj.ToString( );

        // Re-sorting by movementStart lets an entry with a short stay move ahead of older entries
        // with longer stays.
        mWait.Sort( Comparison );
    }
	
    private void OnDisable ()
    {
        // Walks backwards so RemoveAt on a destroyed label doesn't shift the entries still to
        // visit.
        int i = mList.Count;
        while ( i > 0 )
        {
            Entry e = mList[ --i ];
            if ( e.label != null ) e.label.enabled = false;
            else mList.RemoveAt( i );
        }
    }
	
    /// <summary>
    /// Starting above 0.5 lets the first Update show an entry at once. The timer resets even when
    /// the queue is empty, so the next entry may wait up to about half a second.
    /// </summary>
    private float _waitTime = 10f;
    private void Update ()
    {
        if ( _waitTime > 0.5f )
        {
            if ( mWait.Count > 0 )
            {
                mList.Add( mWait[ 0 ] );
                // Resetting time here makes the stay and the scale-in count from when the label
                // appears, not from when it was added.
                mWait[ 0 ].time = Time.realtimeSinceStartup;
                mWait.Remove( mWait[ 0 ] );
            }
            _waitTime = 0;
        }
        else _waitTime += Time.deltaTime;

        // The whole object is destroyed once nothing is on screen or queued.
        if ( mList.Count == 0 && mWait.Count == 0 ) Destroy( gameObject );

        float time = Time.realtimeSinceStartup;
        Keyframe[] _offsetYKeys = offsetYCurve.keys;
        Keyframe[] _offsetXKeys = offsetXCurve.keys;
        Keyframe[] _alphaKeys = alphaCurve.keys;
        Keyframe[] _scaleKeys = scaleCurve.keys;
        // Each curve needs at least one key. The longest last-key time, 3 s by default, decides
        // when an entry is finished.
        float _dTimeMax = _offsetYKeys[ _offsetYKeys.Length - 1 ].time;
        float _dTimeMax2 = _offsetXKeys[ _offsetXKeys.Length - 1 ].time;
        float _dTimeMax3 = _alphaKeys[ _alphaKeys.Length - 1 ].time;
        float _dTimeMax4 = _scaleKeys[ _scaleKeys.Length - 1 ].time;
        float _dTimeMaxGlobal = Mathf.Max(_dTimeMax3, _dTimeMax, _dTimeMax2, _dTimeMax4);
        int i = mList.Count;
        while ( i > 0 )
        {
            Entry ent = mList[ --i ];
            // During the stay this difference is negative, so the offset and alpha curves are read
            // before their first key.
            float _dTimeFromStart = time - ent.movementStart;
            ent.offsetY = offsetYCurve.Evaluate( _dTimeFromStart );
            ent.offsetX = offsetXCurve.Evaluate( _dTimeFromStart );
            ent.label.alpha = alphaCurve.Evaluate( _dTimeFromStart );
            // Scale counts from the show time, not movementStart, so labels grow even during their
            // stay. With font size 30 and a curve value of 1, the scale is 19.98. The 0.001 floor
            // keeps the scale from being zero.
            float _scale = scaleCurve.Evaluate( time - ent.time ) * ent.label.font.size * 0.666f;
            if ( _scale < 0.001f ) _scale = 0.001f;
            ent.label.cachedTransform.localScale = new Vector3( _scale, _scale, _scale );

            if ( _dTimeFromStart > _dTimeMaxGlobal ) Delete( ent );
            else ent.label.enabled = true;
        }

        // Runs from the last entry to the first. Each label sits at its own offset or just past
        // the previous label, whichever is farther. For example, two labels with offset 0 and
        // height 20 go to y 0 and y 20.
        float lastY = 0f;
        float lastX = 0f;
        int i2 = mList.Count;
        while ( i2 > 0 )
        {
            Entry ent = mList[ --i2 ];
            lastY = Mathf.Max( lastY, ent.offsetY );
            // Positive X offsets stack to the right, and zero or negative offsets stack to the
            // left.
            if ( ent.offsetX > 0 ) lastX = Mathf.Max( lastX, ent.offsetX );
            else lastX = Mathf.Min( lastX, ent.offsetX );
            ent.label.cachedTransform.localPosition = new Vector3( lastX, lastY, 0 );
            lastY += Mathf.Round( ent.label.cachedTransform.localScale.y );
            if ( ent.offsetX > 0 ) lastX += Mathf.Round( ent.label.cachedTransform.localScale.x );
            else lastX -= Mathf.Round( ent.label.cachedTransform.localScale.x );
        }
    }
}
