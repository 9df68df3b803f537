/*
 * Sets the light's intensity each frame between 1.5 and 1.85, from two sine waves offset by the
 * object's position.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour 
{

	// Update is called once per frame
	void Update () 
	{
		float flicker = Mathf.Sin(transform.position.x + 15.58213f * Time.time) + Mathf.Sin(transform.position.y + 6.4624f * Time.time);
		
		flicker *= 0.25f;
		flicker += 0.5f;
		
		light.intensity = 1.5f + 0.35f * flicker;
	}
}
