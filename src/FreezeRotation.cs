/*
 * Holds chosen rotation axes of an object at stored Euler angles every frame. Start freezes all
 * three axes at the starting rotation unless SetFreeze ran earlier. SetFreeze picks the axes and
 * captures the current rotation.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
    private bool _freezeX;
    private bool _freezeY;
    private bool _freezeZ;
    private Vector3? _rotate;
    private Transform _trans;

    private void Start()
    {
        _trans = transform;

        if (!_rotate.HasValue)
        {
            _rotate = _trans.eulerAngles;
            _freezeX = true;
            _freezeY = true;
            _freezeZ = true;
        }
    }

    public void SetFreeze(bool freezeX, bool freezeY, bool freezeZ)
    {
        if (_trans == null)
        {
            _trans = transform;
        }
        _freezeX = freezeX;
        _freezeY = freezeY;
        _freezeZ = freezeZ;

        _rotate = _trans.eulerAngles;
    }

    private void Update()
    {
        if (_rotate.HasValue)
        {
            if (_freezeX && _freezeY && _freezeZ)
            {
                _trans.eulerAngles = _rotate.Value;
            }
            else
            {
                // Unfrozen axes keep their current value. For example, with only Y frozen at 90, a
                // rotation of (10, 45, 0) is set back to (10, 90, 0).
                _trans.eulerAngles = new Vector3(_freezeX ? _rotate.Value.x : _trans.eulerAngles.x, 
                    _freezeY ? _rotate.Value.y : _trans.eulerAngles.y, 
                    _freezeZ ? _rotate.Value.z : _trans.eulerAngles.z);}
        }
    }
}
