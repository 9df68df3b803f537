using UnityEngine;

/// <summary>
/// Moves a uniform x/y scale from StartScale toward FinishScale at speed units per second after
/// Launch.
/// </summary>
public class ScaleAnimationController : MonoBehaviour
{
	public System.Action OnActionEndAnimation;
	public float StartScale = 1.5f;
	public float FinishScale = 1.0f;
	public float speed = 1;
	private bool StartWork = false;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!StartWork)
		{
			return;
		}

		Vector3 curScale = transform.localScale;
		float delta = Time.deltaTime*speed;

		// The step goes down when StartScale is larger, otherwise up.
		curScale.x = curScale.y += ((StartScale>FinishScale)?-delta:delta);
		

		// Passing FinishScale in the direction of travel ends the animation and raises
		// OnActionEndAnimation.
		if((StartScale>FinishScale) ? (curScale.x < FinishScale) : (curScale.x > FinishScale))
		{
			curScale.x = curScale.y = FinishScale;
			StartWork = false;

			if (OnActionEndAnimation != null)
			{
				OnActionEndAnimation();
			}
		}
		
		transform.localScale = curScale;
	}
	
	/// <summary>
	/// Resets the scale to the start value, sets z to 1 and begins animating.
	/// </summary>
	public void Launch()
	{
		transform.localScale = new Vector3(StartScale,StartScale,1);
		StartWork = true;
	}
}
