/*
 * Links renderer visibility and camera distance to an AborigineControl. Unity's became-visible and
 * became-invisible callbacks set or clear the control's NearFromCamera flag, which gates its HUD.
 * A 0.2-second poll activates or deactivates this game object by its distance to gameCam.
 */
using UnityEngine;

public class AborigineRenderControl : MonoBehaviour {
	public AborigineControl Ctrl;
	// Use this for initialization
	void Start () {
	    // A renderer that is already visible at start may never raise OnBecameVisible, so the flag
	    // is set here.
	    if (renderer.isVisible)
	    {
            Add();    
	    }
		InvokeRepeating("MakeVisible", 0f, 0.2f);
	}
    public Camera gameCam;
    public float ViewAborigineRange = 165;
    void MakeVisible()
    {
        if(!gameObject.activeSelf)
        {
            if (gameCam != null)
            {
                // Squared distance against a squared range, 165 squared being 27225. With no
                // camera assigned, the object's active state is left as it is.
                if ((transform.position - gameCam.transform.position).sqrMagnitude <= ViewAborigineRange * ViewAborigineRange)
                {
                    gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (gameCam != null)
            {
                if ((transform.position - gameCam.transform.position).sqrMagnitude > ViewAborigineRange * ViewAborigineRange)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void OnBecameInvisible()
    {
        Remove();
    }

	void OnBecameVisible()
    {
        Add();
    }

    void Add()
    {
        Ctrl.NearFromCamera = true;
    }

    void Remove()
    {
        Ctrl.NearFromCamera = false;
    }
}
