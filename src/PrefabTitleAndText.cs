using UnityEngine;

/// <summary>
/// Table row with a title and one block of text.
/// </summary>
public class PrefabTitleAndText : MonoBehaviour
{
    public UILabel Title;
    public UILabel Text;
    public void Init(string title, string text)
    {
        Title.text = title;
        Text.text = text;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
