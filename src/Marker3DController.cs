/*
 * Places a marker, made of a ground plate and a bobbing arrow, either on a tracked Transform or at
 * a fixed point. SetTarget sizes both parts from the target's bounds and the marker then follows
 * the target each frame. SetTargetPos switches to fixed-point mode with preset sizes. Update turns
 * the arrow toward WBCamera around the vertical axis only and animates its height. A null target
 * hides the marker.
 */
using UnityEngine;

public class Marker3DController : MonoBehaviour
{
    private Transform _target;
    private Vector3 _targetPos;
    private bool _targetPosMode = false;

    public Transform WBCamera;
    [HideInInspector] private Transform _transWBCamera;

    [HideInInspector] private Transform _transform;

    public Transform Ground;
    public Transform Arrow;

    public bool Show;

    private float _heightTarget;
    private float _ratioArrow = 2.3f;

    [HideInInspector]
    public Transform TransWBCamera
    {
        get { return _transWBCamera ? _transWBCamera : _transWBCamera = WBCamera.GetComponent<Transform>(); }
    }

    [HideInInspector]
    public Transform Trans
    {
        get { return _transform ? _transform : _transform = GetComponent<Transform>(); }
    }

    // Use this for initialization
    private void Start()
    {
    }

    public void SetTarget(Transform target, Bounds objBounds)
    {
        if (target == null)
        {
            _target = null;
            gameObject.SetActive(false);
        }
        else
        {
            _targetPosMode = false;
            gameObject.SetActive(true);
            _target = target;

            // The plate spans the largest extent, e.g. bounds size (3,6,4) gives a 6 by 6 plate.
            float maxSize = Mathf.Max(objBounds.size.x, objBounds.size.y, objBounds.size.z);
            Ground.localScale = new Vector3(maxSize, maxSize, 1);
            Ground.localPosition = new Vector3(objBounds.center.x, 0, objBounds.center.z);

            float arrowSize = Mathf.Min(objBounds.size.x, objBounds.size.y, objBounds.size.z);
            // The arrow width is the smallest extent capped at 2. For (3,6,4) that is min(3,2)=2,
            // giving height 2*2.3=4.6.
            float min = Mathf.Min(arrowSize, 2);
            // Top of the bounds, e.g. size.y 6 with center.y 1 gives 4. The arrow center sits half
            // its height above that, 4+2.3=6.3, so its base rests on the top.
            _heightTarget = objBounds.size.y/2 + objBounds.center.y;
            Arrow.localScale = new Vector3(min, min*_ratioArrow, 1);

            Arrow.localPosition = new Vector3(objBounds.center.x, _heightTarget + Arrow.localScale.y/2, objBounds.center.z);
        }
    }

    public void SetTargetPos(Vector3 pos)
    {
        // A 0.1 lift above the requested point.
        _targetPos = pos + Vector3.up*0.1f;
        _targetPosMode = true;
        _target = null;

        Trans.localPosition = _targetPos;
        Arrow.localScale = new Vector3(2, 2*_ratioArrow, 0);
        Arrow.position = new Vector3(Arrow.position.x, 4 + Arrow.localScale.y/2, Arrow.position.z);
        Ground.localScale = new Vector3(5, 5, 0);
    }

    // Update is called once per frame
    private void Update()
    {
        Arrow.LookAt(TransWBCamera);
        // Only the yaw from LookAt is kept, turned 180 degrees, with pitch and roll zeroed so the
        // arrow stays upright.
        Arrow.localEulerAngles = new Vector3(0, Arrow.localEulerAngles.y + 180, 0);

        if (_targetPosMode)
        {
            // In point mode the height swings by plus or minus 1 around 5 plus half the arrow
            // height, at 3 radians per second, a period of about 2.1 s.
            Arrow.localPosition = new Vector3(Arrow.localPosition.x, 5 + Arrow.localScale.y/2 + Mathf.Sin(Time.time*3)*1, Arrow.localPosition.z);
        }
        else if (_target != null)
        {
            // (1+sin) ranges from 0 to 2 and is scaled by max(height/3, 1). For height 4.6 the
            // lift runs from 0 to about 3.07, so the arrow never dips below its resting height.
            Arrow.localPosition = new Vector3(Arrow.localPosition.x, _heightTarget + Arrow.localScale.y/2 + (1 + Mathf.Sin(Time.time*3))*Mathf.Max(Arrow.localScale.y/3,1), Arrow.localPosition.z);
        }
        if (_target != null)
        {
            // Local position and rotation are copied, so the marker lines up with the target only
            // when both share the same parent space.
            Trans.localPosition = _target.localPosition + Vector3.up*0.1f;
            Trans.localRotation = _target.localRotation;
        }
    }
}
