/*
 * Clicking this object asks the scene to switch the camera mode.
 */
using UnityEngine;

public class ReturnToBattle : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
    void OnClick()
    {
        CreateScene.Instance.ChangeCameraMode();
    }
}
