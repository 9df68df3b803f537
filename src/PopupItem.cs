/*
 * Holds one dropdown entry: an id and the text mirrored to its label. On click it hands itself to
 * the callback that Init supplied.
 */
using UnityEngine;

public class PopupItem : MonoBehaviour
{

    public int Id;
    private string _text;
    public UILabel Label;

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            Label.text = _text;
        }
    }

    public System.Action<PopupItem> OnSelect;

    /// <summary>
    /// Called by PopupController with the item's index in the filtered list.
    /// </summary>
    public void Init(int id, string label, System.Action<PopupItem> onSelect)
    {
        Id = id;
        Text = label;

        OnSelect = onSelect;
    }

    public void OnClick()
    {
        if (OnSelect != null)
        {
            OnSelect(this);
        }
    }
}
