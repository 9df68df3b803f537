using UnityEngine;

public class LoadPanels : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Loads the Panels scene on top of the current one rather than replacing it.
		Application.LoadLevelAdditive("Panels");
	}
	
}
