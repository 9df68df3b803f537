/*
 * Sets a label's line width every frame to another object's x scale minus offset on both sides.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

[ExecuteInEditMode]
public class SetSizeLabel : MonoBehaviour {

	public UILabel target;
	public GameObject targetForSize;
	public int offset;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		try
		{
			if(target == null || targetForSize == null)
			{
				return;
			}

			// The cast truncates the scale: x scale 300.7 with offset 10 gives 300 - 20 = 280.
			int lineWidth = (int)targetForSize.transform.localScale.x - (offset*2);
			target.lineWidth = lineWidth;
			
			
		}catch(System.Exception e)
		{
			// Errors are logged so that one failure does not stop the next frame's update.
			Log.Error("err = " + e.Message);
		}
	}
}
