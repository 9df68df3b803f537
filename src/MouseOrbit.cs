/*
 * Orbits the camera around Target. Holding the right mouse button turns it, and the scroll wheel
 * changes its distance. Each frame its rotation and position are rebuilt from yaw x, pitch y and
 * Distance. Awake sets the starting yaw from PositionCamera.y and the pitch from PositionCamera.x,
 * then places the camera at once.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
    public Transform Target;

    public bool MouseButtonDown = false;

    public float Distance = 9.0f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public Vector3 PositionCamera = new Vector3(50, 144, 0);

    private float x = 0.0f;
    private float y = 0.0f;


    void Awake()
    {
        MouseButtonDown = false;

        Vector3 angles = transform.eulerAngles;
        x = angles.x;
        y = angles.y;


        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>() != null)
            GetComponent<Rigidbody>().freezeRotation = true;

        // These replace the values read from eulerAngles just above.
        x = PositionCamera.y;
        y = PositionCamera.x;

        UpdateCameraPosition();
    }

    void Update()
    {
        UpdateCameraPosition();
    }

    private void UpdateCameraPosition()
    {
        if (Input.GetMouseButton(1))
        {
            // Mouse input is scaled by a fixed 0.02, so one unit of Mouse X turns 5 degrees at
            // xSpeed 250.
            x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
            y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Scroll 0.1 at deltaTime 0.02 adds 0.2 to Distance. Distance stays above zero.
            float newDistance = Distance + Input.GetAxis("Mouse ScrollWheel") * (Time.deltaTime * 100);
            if (newDistance > 0)
            {
                Distance = newDistance;
            }
        }

        if (Target != null)
        {
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // The camera sits Distance units behind the target along its view direction. With yaw
            // and pitch at 0 and Distance 9, it is at Target.position + (0, 0, -9).
            Vector3 position = rotation*new Vector3(0, 0, -Distance) + Target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    float ClampAngle(float angle, float min, float max)
    {
        // Angles under 10 are raised to 10 first, so with the default limits the pitch stays
        // between 10 and 80.
        if (angle < 10)
        {
            angle = 10;
        }

        if (angle < -360)
        {
            angle += 360;
        }

        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
