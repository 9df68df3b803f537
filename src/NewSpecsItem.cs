using UnityEngine;

using Scripts.Utils;

[ExecuteInEditMode]
public class NewSpecsItem : MonoBehaviour {

    // Имя локализуемое
    private string _locName;
	// Значение 
    private long _value;
    private bool IsStringValue;
    private string stringValue;
    // Изменение значения
    private long _diff;
    // Показывать или скрывать значение 
    private bool _showDiff;
    // Ширина экрана информации
    private int _lineWidth;
    // Лэйбл для имени
    public LabelDots
        NameLabel
        ;
    // Лэйбл для значения
    public UILabel
        ValueLabel
        ;
    // Лэйбл для изменения значения
    public UILabelColorDiffSpec
        DiffLabel
        ;
    // Таблица
    private UITable _container;

    public string Name {
        get {
            return _locName;
        }
        set {
            _locName = value;
        }

    }

    // Значение характеристики в формате 1K=1000, 1M = 1000000, 1B = 1000000000.
    public long Value {
        get {
            return _value;
        }
        set {
            _value = value;
            UpdateUI();
        }
    }

    // Значение характеристики в формате 1K=1000, 1M = 1000000, 1B = 1000000000.
    public long Diff {
        get {
            return _diff;
        }
        set {
            _diff = value;
            UpdateUI();

        }
    }

    // Устанавливает, показывать инфо о разности значений или нет.
    public bool ShowDiff {
        get {
            return _showDiff;
        }
        set {
            _showDiff = value;
            UpdateUI();
        }
    }
    // Устанавливает ширину строки
    public int LineWidth {
        get {
            return _lineWidth;
        }
        set {
            _lineWidth = value;
            // Passes the width to the name label and relays out this row before redrawing it.
            NameLabel.LineWidth = LineWidth;
            Container.repositionNow = true;
            UpdateUI();
        }
    }

    
    // Геттер для таблицы
    private UITable Container {
        // Looks up the table component on first use and keeps it.
        get {
            if (_container == null)
            {
                _container = GetComponent<UITable>();
            }
            return _container;
        }
    }
    
    public void Init(string locName,long value,  long diff, bool showDiff) {
        _locName = locName;
        _value = value;
        _diff = diff;
        _showDiff = showDiff;
        UpdateUI();
    }

    /// <summary>
    /// Like the numeric overload, this one calls UpdateUI, so the row is redrawn right away.
    /// The numeric value is left as it was.
    /// </summary>
    public void Init(string locName, string value, long diff = 0, bool showDiff = false) {
        _locName = locName;
        _diff = diff;
        _showDiff = showDiff;
        IsStringValue = true;
        stringValue = value;
        UpdateUI();
    }

    private void UpdateUI()
    {
        NameLabel.LineWidth = _lineWidth;
        if (_locName == null)
        {
            // A missing name is replaced with a placeholder key before it is localized.
            _locName = "tmpName";
        }
        NameLabel.OriginalText = Localization.Localize(_locName);
        ValueLabel.text = Utils.Formatter.ToKString(_value);
        DiffLabel.Value = _diff;
        // A string value replaces the formatted number. Any text longer than two characters widens
        // the name line to 300.
        if (IsStringValue)
        {
            ValueLabel.text = Localization.Localize(stringValue);
            if (ValueLabel.text.Length > 2)
            {
                NameLabel.LineWidth = 300;
            }
        }

        // The difference label is shown only while ShowDiff is true.
        NGUITools.SetActiveSelf(DiffLabel.gameObject, _showDiff);
        Container.repositionNow = true;
    }

   
}
