/*
 * When clicked, asks the CreateScene singleton to switch the camera mode.
 */
using UnityEngine;

public class MapSwitcher : MonoBehaviour {

	void OnClick ()
	{
		CreateScene.Instance.ChangeCameraMode();
	}
}
