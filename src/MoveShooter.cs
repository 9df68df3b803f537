using UnityEngine;

public class MoveShooter : MonoBehaviour {
    public bool IsMove;
    private Transform _trans;
    public float Speed = 1;
	// Use this for initialization
	void Start ()
	{
	    _trans = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (IsMove)
	    {
	        _trans.localPosition += Vector3.right*Speed * Time.deltaTime;
	    }

        // Wraps from x above 8 back to -4, so a moving shooter keeps crossing the scene.
        if (_trans.localPosition.x > 8)
        {
            _trans.localPosition = new Vector3(-4, _trans.localPosition.y, _trans.localPosition.z);
        }
	}
}
