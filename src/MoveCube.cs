/*
 * Eases this object in the x–z plane toward a goal position, which the four onMove handlers shift
 * by 15 units per call. Every frame it writes the rounded coordinates to a label.
 */
using UnityEngine;

public class MoveCube : MonoBehaviour
{
    private Transform trans;

    public UILabel POS;
    
    private float wantX;
    private float wantZ;
    private float step = 15f;

	// Use this for initialization
	void Start()
	{
        trans = GetComponent<Transform>();

	    wantX = trans.position.x;
	    wantZ = trans.position.z;
	}
	
	// Update is called once per frame
	void Update()
    {
	    // Each frame covers the fraction deltaTime of the remaining gap, so motion slows near the
	    // goal; y is forced to 0.
	    trans.position = new Vector3(
            Mathf.Lerp(trans.position.x, wantX, Time.deltaTime),
            0f, 
            Mathf.Lerp(trans.position.z, wantZ, Time.deltaTime));

	    POS.text = "POS: X=" + trans.position.x.ToString("0.") + " Y=" + trans.position.z.ToString("0.");
	}

    private void onMoveLeft()
    {
        wantX -= step;
    }

    private void onMoveRight()
    {
        wantX += step;
    }

    private void onMoveUp()
    {
        wantZ += step;
    }

    private void onMoveDown()
    {
        wantZ -= step;
    }
}
