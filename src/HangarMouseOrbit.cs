/*
 * Orbits the camera around Target. Each frame a one-finger drag, counted only while mouse button 0
 * also reads as held, turns yaw x and pitch y. When IsAutomatic is set, yaw instead grows by 3
 * degrees per second until a drag cancels it. The camera is moved only after a change, to Distance
 * units behind Target along the rotation. IsBloked stops drag input, and an open chat on the panel
 * pauses all updates.
 */
using UnityEngine;
using System;
using Net.Galreto.Warbots;

/// <summary>
/// скрипт для контроля за вращением вокруг модели в новом ангаре
/// </summary>
public class HangarMouseOrbit : MonoBehaviour
{
    public Transform Target;
    public float Distance = 6f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public bool MouseButtonDown;

    private float x,y;
    private float SpeedRotation = 4f;

    public float YMIN = 5;
    public float YMAX = 90;
    public Vector3 PositionCamera = new Vector3(18, 0, 0);

    public bool IsAutomatic;
    public bool IsBloked;
    private float TimeForAutomatic;
    private float TimeToAutomatic = 60f; 

    public MainPanelObject panel;

    // Use this for initialization
    void Awake()
    {
        if (Context.ServiceGO != null)
            panel = Context.ServiceGO.GetComponent<MainPanelObject>();
        MouseButtonDown = false;
        Vector3 angles = transform.eulerAngles;
        x = angles.x;
        y = angles.y;

        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>() != null)
        {
            rigidbody.freezeRotation = true;
        }

        // The start pose takes PositionCamera's components crossed: its x (18) becomes pitch and
        // its y (0) yaw, so the camera starts 18 degrees above Target and is placed at once.
        x = PositionCamera.y;
        y = PositionCamera.x;
        UpdateRatationAndPosition();
        AutomaticCameraRotation(false);
    }

    public void AutomaticCameraRotation(bool isAutomatic)
    {
        IsAutomatic = isAutomatic;
    }

    private void Update()
    {
        UpdateCameraPosition();
    }

    private void UpdateCameraPosition()
    {
        if (panel != null && panel.MainPlayerStatsController != null && panel.MainPlayerStatsController.isShowChat)
            return;

            bool move = false;

        
        float xMov = 0;
        float yMov = 0;
        Vector3 tochPos = Vector3.zero;
        if (Input.touchCount > 0)
        {
            // Worked number: a 10-pixel horizontal touch delta at deltaTime 0.02 gives 10*0.02*3*2
            // = 1.2, or 4.8 degrees of yaw after SpeedRotation. Vertical drag is subtracted, so
            // dragging up lowers pitch.
            Vector2 v = Input.GetTouch(0).deltaPosition * Time.deltaTime * 3;
            xMov = v.x*2;
            yMov = v.y*2;
            tochPos = Input.GetTouch(0).position;
        }
        
        if (!Input.GetMouseButton(0))
        {
            xMov = 0;
            yMov = 0;
        }


            if (!IsBloked)
        {
            if (Math.Abs(xMov) > Single.Epsilon || Math.Abs(yMov) > Single.Epsilon)
            {
                // Drags in the left 20% of the screen are ignored for the whole frame, using
                // integer division: at 1920 pixels the edge is 1920/100*20 = 380.
                if(tochPos.x <= ((Screen.width / (100)) * 20))
                {
                    return;
                }

                x += xMov * SpeedRotation;
                y -= yMov * SpeedRotation;
                move = true;
            }
         }
        
        if (move && !IsAutomatic && IsBloked)
            move = false;

        // A real drag turns automatic rotation off until AutomaticCameraRotation(true) is called
        // again.
        if (move && IsAutomatic)
            IsAutomatic = false;
        
        if (IsAutomatic)
        {
            x += Time.deltaTime*3;
            move = true;
        }
        if (move)
            UpdateRatationAndPosition();
    }

    private void UpdateRatationAndPosition()
    {
        if (y <= YMIN) y = YMIN;
        if (y >= YMAX) y = YMAX;

        var rotation = Quaternion.Euler(y, x, 0);
        Vector3 position = new Vector3(0, 0, -Distance);
        Vector3 RotatedPosition = (rotation * position) + Target.position;
        transform.rotation = rotation;
        transform.position = RotatedPosition;
    }

    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < 10)
            angle = 10;
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

}
