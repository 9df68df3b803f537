/*
 * Keeps the object's local x and y scale equal by copying whichever side Source names onto the
 * other, leaving z alone; ExecuteInEditMode makes it run in the editor too.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public class SquareTransformer : MonoBehaviour {

    public Side Source;

    public enum Side
    {
        Horisontal,
        Vertical
    }

    void Start()
    {
        Update();
    }

	void Update () {
	    var scale = 0.0f;

	    switch (Source)
	    {
	        case Side.Horisontal:
	            scale = transform.localScale.x;
	            break;
                case Side.Vertical:
                scale = transform.localScale.y;
                break;
            default:
	            // Reached only when Source holds a value other than the two named sides.
	            throw new SystemException();
	    }

	    transform.localScale = new Vector3(scale, scale, transform.localScale.z);
	}
}
