using UnityEngine;

/// <summary>
/// Empty component; it has no effect as written.
/// </summary>
public class CreateAvatar : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
