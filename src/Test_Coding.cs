using UnityEngine;

/// <summary>
/// Start and Update are empty; adding this component has no effect.
/// </summary>
public class test_coding : MonoBehaviour {

    // Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}
}
