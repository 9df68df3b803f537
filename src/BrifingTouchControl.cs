/*
 * Turns two-finger touches into static pinch and turn values and uses the pinch to zoom this
 * object's orthographic camera. Calculate zeroes all four statics on every call and fills them
 * only while exactly two touches exist and at least one has moved, so readers see zero otherwise.
 * The component also disables its own GameObject three seconds after each enable.
 */
using UnityEngine;

public class BrifingTouchControl : MonoBehaviour
{
    const float pinchTurnRatio = Mathf.PI / 2;
    const float minTurnAngle = 0.0f;

    const float pinchRatio = 1;
    const float minPinchDistance = 0.0f;

    const float panRatio = 1;
    const float minPanDistance = 0.0f;

    public static float turnAngleDelta = 0.0f;
    public static float turnAngle = 0.0f;
    public static float pinchDistanceDelta = 0.0f;
    public static float pinchDistance = 0.0f;
    private Camera _camera;

    private void Start()
    {
        this._camera = this.camera;
    }

    private void OnEnable()
    {
        this.Invoke("SwitchOff", 3f);
    }

    private void SwitchOff()
    {
        this.gameObject.SetActive(false);
    }

    public static void Calculate()
    {
        pinchDistance = pinchDistanceDelta = 0;
        turnAngle = turnAngleDelta = 0;

        if (Input.touchCount == 2)
        {
            var touchZero = Input.touches[0];
            var touchOne = Input.touches[1];

            if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
            {
                pinchDistance = Vector2.Distance(touchZero.position, touchOne.position);
                // The previous distance is rebuilt by subtracting each touch's deltaPosition from
                // its current position.
                var prevDistance = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
                pinchDistanceDelta = pinchDistance - prevDistance;
                // With a minimum of zero, only a change of exactly zero is cleared.
                if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
                {
                    pinchDistanceDelta *= pinchRatio;
                }
                else
                {
                    pinchDistance = pinchDistanceDelta = 0;
                }

                turnAngle = Angle(touchZero.position, touchOne.position);
                var prevTurn = Angle(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
                // DeltaAngle wraps the difference into -180..180, so going from 359 to 1 gives +2
                // rather than -358.
                turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle);
                if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
                {
                    turnAngleDelta *= pinchTurnRatio;
                }
                else
                {
                    turnAngle = turnAngleDelta = 0;
                }
            }
        }
    }

    /// <summary>
    /// Returns the direction from pos1 to pos2 as 0..360 degrees counterclockwise from +x.
    /// Vector2.Angle alone gives only 0..180, so the sign of the cross product selects the far
    /// side: (0,1) gives 90 and (0,-1) gives 270.
    /// </summary>
    private static float Angle(Vector2 pos1, Vector2 pos2)
    {
        var from = pos2 - pos1;
        var to = new Vector2(1, 0);

        var result = Vector2.Angle(from, to);
        var cross = Vector3.Cross(from, to);

        if (cross.z > 0)
        {
            result = 360f - result;
        }

        return result;
    }

    private void LateUpdate()
    {
        Calculate();

        // Spreading the fingers gives a positive delta, which shrinks orthographicSize and zooms
        // in by 4 units per pixel, floored at 20.
        this._camera.orthographicSize -= pinchDistanceDelta * 4;

        if (this._camera.orthographicSize < 20)
        {
            this._camera.orthographicSize = 20;
        }

    }
}
