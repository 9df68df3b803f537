/*
 * Displays one news entry as time, title and text on three coloured lines, and forwards clicks on
 * the item to OnSelected with itself.
 */
using System;
using UnityEngine;

public class MessageNewsItem : MonoBehaviour
{
	public UILabel MessageLabel;
	private string _time;
	private string _label;
	private string _textNews;

	public Action<MessageNewsItem> OnSelected;

	public void Init(string time, string label, string textNews)
	{
		_time = time;
		_label = label;
		_textNews = textNews;
		UpdateText();
	}

	private void UpdateText()
	{
		MessageLabel.text = string.Format("[ffffff]{0}" + "\n" + "[ffd202]{1}" + "\n" + "[ffffff]{2}", _time, _label, _textNews);
	}

	public void OnClick()
	{
		if (OnSelected != null)
		{
			OnSelected(this);
		}
	}
}
