/*
 * Date-part picker. At Start, Type selects a Days, Months or Years source; the plus and minus
 * handlers then step that source, and the label shows its current text. Set may be called before
 * Start: the value is kept in _val and applied once Start has built the source. Get reads from the
 * source, so it needs Start to have run first.
 */
using System;


using System;
using Ionic.Syslog;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class WBValuePicker : MonoBehaviour
{
    public enum ValuePickerType
    {
        Day,
        Month,
        Year,
    }

    public class Years : IValuePickerSource
    {
        /// <summary>
        /// Years starts at 1990 and stays within 1900 to 2012.
        /// </summary>
        private const int BEGIN_VAL = 1990;
        private int cur = BEGIN_VAL;

        public int Plus()
        {
            if (cur + 1 > 2012) return cur;
            // Post-increment returns the year before the step while the field still moves; at 2012
            // the year stays. The handlers ignore the returned value.
            return cur++;
        }

        public int Minus()
        {
            if (cur - 1 < 1900) return cur;
            return cur--;
        }

        public string CurrentStringValue()
        {
            return cur.ToString();
        }

        public int Get()
        {
            return cur;
        }

        public void Set(int val)
        {
            cur = val;
        }
    }

    public class Months : IValuePickerSource
    {
        private int _idx = 0;

        /// <summary>
        /// Month keys are untranslated; CurrentStringValue localizes them.
        /// </summary>
        private readonly string[] _vals = new[]{
            "Jan",
            "Feb",
            "March",
            "Apr",
            "May",
            "Jun",
            "Jul",
            "Aug",
            "Sep",
            "Oct",
            "Nov",
            "Dec"
        };

        public int Plus()
        {
            if (_idx + 1 > 11) return _idx;
            return _idx++;
        }

        public int Minus()
        {
            if (_idx - 1 < 0) return _idx;
            // Unlike Plus, this returns the index after the step.
            return _idx -= 1;
        }

        public string CurrentStringValue()
        {
            return Localization.Localize(_vals[_idx]);
        }

        public int Get()
        {
            // The external value is one-based, so index 0 is month 1.
            return _idx + 1;
        }

        public void Set(int val)
        {
            // Set(5) gives index 4; Set(1) takes the else branch, which also gives index 0.
            if (0 < val - 1 && val - 1 < 13)
                _idx = val - 1;
            else
                _idx = 0;
        }
    }

    public class Days : IValuePickerSource
    {
        private int _idx = 1;

        public int Plus()
        {
            if (_idx + 1 > 31) return _idx;
            return _idx++;
        }

        public int Minus()
        {
            if (_idx - 1 < 1) return _idx;
            return _idx--;
        }

        public string CurrentStringValue()
        {
            return _idx.ToString();
        }

        public int Get()
        {
            return _idx;
        }

        public void Set(int val)
        {
            // Days 1 to 31 are taken as they are; any other value becomes 1.
            if (0 < val && val < 32)
                _idx = val;
            else
                _idx = 1;
        }
    }

    public interface IValuePickerSource
    {
        int Plus();
        int Minus();
        string CurrentStringValue();
        int Get();
        void Set(int val);
    }


    public OnClickHandler Plus;
    public OnClickHandler Minus;
    public UILabel Label;

    public ValuePickerType Type;

    private IValuePickerSource _source;

    private int? _val;
    private bool _started;
    private void Start()
    {
        Log.Debug("START Picker. name = '{0}', type = '{1}'", name, Type);
        _source = null;
        
        switch (Type)
        {
        case ValuePickerType.Day:
            _source = new Days();
            break;
        case ValuePickerType.Month:
            _source = new Months();
            break;
        case ValuePickerType.Year:
            _source = new Years();
            break;
        default:
            // Start throws for a Type outside the three declared values.
            throw new Exception();
        }

        // Each handler refreshes the label itself after stepping.
        Plus.OnClickHandlers = () =>
        {
            _source.Plus();
            Label.text = _source.CurrentStringValue();
        };

        Minus.OnClickHandlers = () =>
        {
            _source.Minus();
            Label.text = _source.CurrentStringValue();
        };

        // _started is set before _val is applied, so later Set calls go straight to the source.
        _started = true;

        if (_val.HasValue)
            _source.Set(_val.Value);
        
        UpdateLabelValue();
    }

    public void Set(int val)
    {
        Log.Debug("Value picker. sourceIsNull = '{0}', Name = '{1}', Type = '{2}'", _source == null, name, Type);

        _val = val;
        // Before Start, the value is only stored, and Start applies the latest stored value.
        if (_started)
        {
            _source.Set(val);
            UpdateLabelValue();
        }
    }

    public void OnDestroy()
    {
         Log.Debug("DESTROY Picker. name = '{0}', type = '{1}'", name, Type);
    }

    public void Awake()
    {
        Log.Debug("AWAKE Picker. name = '{0}', type = '{1}'", name, Type);
    }
    
    public int Get()
    {
        return _source.Get();
    }

    private void UpdateLabelValue()
    {
        Label.text = _source.CurrentStringValue();
    }
}
