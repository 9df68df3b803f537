/*
 * Moves the object in a straight line from StartPos to EndPos over Duratuion seconds counted from
 * Start, then holds it at EndPos.
 */
using UnityEngine;

public class MoveEffect : MonoBehaviour
{
    public float Duratuion = 1f;

    public Vector3 StartPos;
    public Vector3 EndPos;

    private float _startTime;
    private Transform _trans;
    
    // Use this for initialization
	void Start ()
	{
	    _trans = transform;
	    _startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

	    // Example: with Duratuion 2, one second in gives t = 0.5, the midpoint.
	    float t = (Time.time - _startTime)*(1/Duratuion);

	    if (t > 1f)
	    {
            t = 1f;
	    }
        
        _trans.position = Vector3.Lerp(StartPos, EndPos, t);
	}
}
