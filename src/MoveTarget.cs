/*
 * Moves this object back and forth along local z at Speed units per second and reverses once it
 * passes plus or minus four.
 */
using UnityEngine;

public class MoveTarget : MonoBehaviour
{
     private Transform _trans;
    private bool _isMoveUp = true;
    public float Speed = 4;
	// Use this for initialization
	void Start ()
	{
	    _trans = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
        _trans.localPosition += (_isMoveUp ? Vector3.forward : Vector3.back) * Speed * Time.deltaTime;
        if (_trans.localPosition.z > 4)
        {
            _isMoveUp = false;
        }
	    if (_trans.localPosition.z < -4)
	    {
	        _isMoveUp = true;
	    }
	}
}
