/*
 * Represents one arena type tile that can be enabled and selected separately. Count picks the
 * background variant, SetActive swaps the sprite and the label colour, and SetSelect shows the
 * selection marker.
 */
using UnityEngine;

public class PrefabTypeGame : MonoBehaviour {
    public GameObject Background;
    public GameObject Label;
    public GameObject Select;
    public int Count;
    public int SortId;

    private bool mActive;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Init(int background, int sortid, string label) {
        Count = background;
        SortId = sortid;
        Label.GetComponent<UILabel>().text = Localization.Localize(label);
        SetActive(true);
        SetSelect(false);
        NGUITools.SetActive(Select, false);
    }

    public bool GetActive() {
        return mActive;
    }

    public void SetActive(bool active) {
        mActive = active;
        // Three variants cycle with Count: Count 4 gives "type_arena2_00" when active and
        // "type_arena2_01" when not.
        string sPic = "type_arena" + (Count%3 + 1);
        sPic += active ? "_00" : "_01"; 
        Background.GetComponent<UISprite>().spriteName = sPic;

        Label.GetComponent<UILabel>().color = active ? new Color32(255, 255, 255, 255) : new Color32(87, 87, 87, 255);
    }

    public void SetSelect(bool select) {
        NGUITools.SetActive(Select, select);
    }

    public bool GetSelect() {
        // The selection state is read from the marker object itself rather than stored.
        return Select.activeSelf;
    }
}
