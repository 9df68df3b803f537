using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public Vector3 axis;
	public float rate;

	// Update is called once per frame
	void Update () {
		
		// Scaled by deltaTime, so rate is degrees per second; the size of axis also scales the
		// speed.
		transform.Rotate( axis * Time.deltaTime * rate );
		
	}
}
