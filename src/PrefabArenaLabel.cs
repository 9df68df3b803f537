/*
 * Fills a number label and a localized text label from the two serialized strings.
 */
using UnityEngine;

public class PrefabArenaLabel : MonoBehaviour {
    public GameObject Number;
    public GameObject Label;

    public string sNamber;
    public string sLabel;

	// Use this for initialization
	void Awake () {
        Init(sNamber, sLabel);
	}

    /// <summary>
    /// Start applies the serialized pair again, so text set through Init before Start is replaced.
    /// </summary>
    void Start() {
        Init(sNamber, sLabel);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(string number, string label) {
        Number.GetComponent<UILabel>().text = number;
        Label.GetComponent<UILabel>().text = Localization.Localize(label);
    }
}
