/*
 * At start, takes the attached Camera and stretches its viewport to the full screen width, keeping
 * y and height unchanged.
 */
using UnityEngine;

public class ResizeCamera : MonoBehaviour {
	
	public Camera
	camera;
	public float
		SpaceBetweenPanelWindow;
	
	public float targetAspect = 1.33333f;
	
	public bool Internal = true;
	
	public float TopPanelSize = 0.08f;
	public float BottomPanelSize = 0.1f;
	
	public void Start(){
		
		camera = GetComponent<Camera>();
		// set final size rect  
		Rect r = camera.rect;
		r.x = 0.0f;
		r.width = 1.0f;
		camera.rect = r;
	}
}
