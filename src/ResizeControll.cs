/*
 * Scales this object to the rectangle spanned by two anchors: width is |TopLeft.x| +
 * |BottomRight.x| and height is the same with y. It runs in the editor too, and Awake applies it
 * before the first physics step.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResizeControll : MonoBehaviour {

	public GameObject TopLeft;
	public GameObject BottomRight;
	
	private Vector3 SizeWidget = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	void Awake()
	{
		FixedUpdate ();
	}

	// Update is called once per frame
	void FixedUpdate () 
	{
		float width = Mathf.Abs(TopLeft.transform.localPosition.x ) + Mathf.Abs(BottomRight.transform.localPosition.x );
		float height = Mathf.Abs(TopLeft.transform.localPosition.y ) + Mathf.Abs(BottomRight.transform.localPosition.y );
		
		// The scale is written only when the measured size differs from the cached SizeWidget, so
		// unchanged anchors cause no transform writes.
		if(width != SizeWidget.x || height != SizeWidget.y)
		{
			SizeWidget = new Vector3(width,height,1);
			
			transform.localScale =new Vector3(width,height,1);
		}
		
	}

	void Update()
	{
	}
}
