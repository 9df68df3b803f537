/*
 * Holds one list row's label, background sprite and two string keys that callers set and read
 * back.
 */
using UnityEngine;
public class ContentItem : MonoBehaviour {

	public UILabel Label;
	public UISprite Base;

	private string _key;
	private string _key2;

	public string Key
	{
		get{return _key;}
		set{_key = value;}
	}
	public string Key2
	{
		get{return _key2;}
		set{_key2 = value;}
	}
}
