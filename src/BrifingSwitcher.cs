using UnityEngine;


public class BrifingSwitcher : MonoBehaviour {

    public GameObject WindowMissionDetail;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Detail window is closed whenever this switcher is shown or hidden, so it never lingers.
	/// </summary>
	void OnEnable() {
		if (WindowMissionDetail != null)

			NGUITools.SetActive(WindowMissionDetail, false);

	}

	void OnDisable() {
		if (WindowMissionDetail != null)

			NGUITools.SetActive(WindowMissionDetail, false);

	}
	
	void OnClick() {
		NGUITools.SetActive(WindowMissionDetail,!WindowMissionDetail.activeSelf);
	}
}
