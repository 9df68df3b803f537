/*
 * Shows one selectable count tile: Init picks its picture from the count and resets the selection,
 * and SetActive toggles the selection marker together with IsActive.
 */
using UnityEngine;

public class PrefabCountPaty : MonoBehaviour {
    public GameObject Background;
    public GameObject Frame;
    public GameObject Select;
    public int Count;
    public bool IsActive;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(int count) {
        // The picture number is one more than count: count 2 gives "player_pic3_00".
        string sPic = "player_pic" + (count+1) + "_00";
        Background.GetComponent<UISprite>().spriteName = sPic;
        Background.GetComponent<UISprite>().MakePixelPerfect();

        Count = count;

        Debug.Log("Count := " + Count);

        NGUITools.SetActive(Frame, true);
        NGUITools.SetActive(Select, false);
        IsActive = false;
    }

    public void SetActive(bool active) {
        NGUITools.SetActive(Select, active);
        IsActive = active;
    }
}
