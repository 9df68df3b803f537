/*
 * Orbits the camera around a target transform using the mouse: the right button turns it, and
 * middle-button drag or the scroll wheel zooms. Init records the starting pose and distance, and
 * it creates a target point in front of the camera when none is assigned. Init runs on both Start
 * and OnEnable. LateUpdate turns input into a desired angle and distance, eases toward them, and
 * places the camera behind the target along the current rotation.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/3dsMax Camera Style")]

public class MouseCameraControl : MonoBehaviour 
{	
    public float distance = 5f;
    public float maxDistance = 20;
    public float minDistance = .6f;
    public float xSpeed = 200.0f;
    public float ySpeed = 200.0f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public int zoomRate = 40;
    public float panSpeed = 0.3f;
    public float zoomDampening = 5.0f;
    
    public Transform target;
    public Vector3 targetOffset;
    
    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;
    
    void Start () { Init (); }
    void OnEnable () { Init (); }
	
    
    public void Init()
    {
        if (!target)
        {
            GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * distance);
            target = go.transform;
        }
        
        // The distance is measured again from the real positions, so an assigned target overrides
        // the inspector value of distance.
        distance = Vector3.Distance(transform.position, target.position);
        currentDistance = distance;
        desiredDistance = distance;

        position = transform.position;
        rotation = transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;

        // Vector3.Angle is unsigned, so both starting angles fall between 0 and 180 degrees.
        xDeg = Vector3.Angle(Vector3.right, transform.right );
        yDeg = Vector3.Angle(Vector3.up, transform.up );
    }
	
    /*
     * Camera logic on LateUpdate to only update after all character movement logic has been handled. 
     */
    void LateUpdate ()
    {
        if(Input.GetMouseButton(2))
        {
            // Middle-button drag zooms at one eighth of the wheel rate, in proportion to the
            // current distance.
            desiredDistance -= Input.GetAxis("Mouse Y") * Time.deltaTime * zoomRate*0.125f * Mathf.Abs(desiredDistance);
        } else if (Input.GetMouseButton(1)) {
            xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
            yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

           
            ////////OrbitAngle

            //Clamp the vertical axis for the orbit
            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
            // set camera rotation 
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
            // The lerp starts again from the actual rotation each frame and moves a fraction
            // deltaTime × zoomDampening toward the goal (0.02 × 5 = 0.1 at 50 fps). Releasing the
            // button stops the easing where it is.
            currentRotation = transform.rotation;
				
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
            transform.rotation = rotation;
						
        }
		
        ////////Orbit Position

        // affect the desired Zoom distance if we roll the scrollwheel
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate*Mathf.Abs(desiredDistance);
        // Example of the wheel step above: wheel 0.1, deltaTime 0.02, zoomRate 40 and distance 10
        // remove 0.8, giving 9.2. The clamp then keeps the goal between minDistance and
        // maxDistance.
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        // for smoothing of desired zoom distance
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
		
        // recalculate position based on the new currentDistance 
        position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);
        transform.position = position;
    }
	
    private static float ClampAngle(float angle, float min, float max)
    {
        // Only one full turn is removed, so the wrap holds for angles within ±720. The clamp then
        // bounds the pitch, e.g. 95 with limits ±80 becomes 80.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }
}
