/*
 * Moves a camera along an orbit around a target. Init places it at a fixed yaw of 309 and pitch of
 * 31 degrees, 20 units from the target, and ToWork starts a zoom toward 18 units followed by a
 * hold. When the hold ends, OnAction fires once and Update goes idle until ToWork is called again.
 */
using UnityEngine;
using System;

public class CinematicFocusCameraController : MonoBehaviour {

    //Variables internal
    Transform Target;

    public float mDistance = 9.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    float x = 0.0f;
    float y = 0.0f;
    float MaxDistance = 20;
    float MinDistance = 18;
    float mTimeConst = 2f;

    bool IsWork;
    float mTime;
    float mStep = 1;

    enum enumFocusCamera { Init, Zoom, Time }
    enumFocusCamera Fase;
    public Action OnAction;

	public void Init(Transform target) {

        Target = target;
        Vector3 angles = transform.eulerAngles;
        x = angles.x;
        y = angles.y;

        if (GetComponent<Rigidbody>())
            rigidbody.freezeRotation = true;

        x = 309;
        y = 31;
        // Init always restarts from MaxDistance, replacing the inspector value of mDistance.
        mDistance = MaxDistance;
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        UpdateCameraPosition();

        IsWork = false;
        Fase = enumFocusCamera.Init;
	}

    public void ToWork()
    {
        IsWork = true;
        Fase = enumFocusCamera.Zoom;
    }

    void Start()
    {
        IsWork = false; 
    }

    void Update()
    {
        if (!IsWork) return;

        if (Fase == enumFocusCamera.Zoom)
        {
            // At 1 unit per second, the zoom from 20 to 18 takes about 2 seconds; the hold then
            // adds mTimeConst, 2 seconds more.
            mDistance -= mStep * Time.deltaTime;
            if (mDistance < MinDistance)
            {
                mDistance = MinDistance;
                Fase = enumFocusCamera.Time;
                mTime = 0;
            }
            UpdateCameraPosition();
        }
        else if (Fase == enumFocusCamera.Time)
        {
            mTime += Time.deltaTime;
            if (mTime > mTimeConst)
            {
                IsWork = false;
                if (OnAction != null)
                {
                    OnAction();
                }
            }
        }
    }

    void UpdateCameraPosition()
    {
        if (Target != null)
        {
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // Rotating the back vector (0, 0, -d) puts the camera d units behind the target along
            // its own view direction, so it faces the target.
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -mDistance) + Target.position;
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    float ClampAngle(float angle, float min, float max)
    {
        if (angle < 10)
        {
            angle = 10;
        }
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
