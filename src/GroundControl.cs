/*
 * A click on this object deselects warbots through CreateScene.Instance.
 */
using UnityEngine;

public class GroundControl : MonoBehaviour {
	
	void OnClick()
	{
		CreateScene.Instance.DeselectWarbot();
		Debug.LogError("deselect warbots");
	}
}
