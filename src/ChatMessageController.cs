/*
 * Sets a chat label's text and stores its printed size, relative size times local scale, in Size
 * for the panel layout.
 */
using UnityEngine;

public class ChatMessageController : MonoBehaviour {

	public UILabel Label;
	public Vector3 Size;

	public void SetText(string text)
	{
		Label.text = text;
		UpdateSize();
	}

	public void UpdateSize()
	{
		var sizeWidth = Label.relativeSize.x*Label.transform.localScale.x;
		var sizeHeigh = Label.relativeSize.y*Label.transform.localScale.y;
		Size = new Vector3(sizeWidth, sizeHeigh, 0);
	}
}
