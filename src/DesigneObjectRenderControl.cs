/*
 * Shows or hides this object by its distance to gameCam, checked on a timer rather than every
 * frame, and copies the visible state into ConstructionControl.NearCamera when one is assigned.
 * Nothing changes while gameCam is unset.
 */
using UnityEngine;

public class DesigneObjectRenderControl : MonoBehaviour
{
    public ConstructionControl ConstructionControl;

    public Camera gameCam;
    
    public float ViewDORange = 250;

    private void Start()
    {
        // The first check runs at once, then every 0.2 seconds.
        InvokeRepeating("MakeVisible", 0, 0.2f);
    }

    private void MakeVisible()
    {
        if (!gameObject.activeSelf)
        {
            if (gameCam != null)
            {
                // Squared distances avoid a square root. With ViewDORange 250 the limit is 62500,
                // so an object 200 units away (40000) is activated.
                if ((transform.position - gameCam.transform.position).sqrMagnitude <= ViewDORange*ViewDORange)
                {
                    gameObject.SetActive(true);
                    if (ConstructionControl != null)
                    {
                        ConstructionControl.NearCamera = true;
                    }
                }
            }
        }
        else
        {
            if (gameCam != null)
            {
                if ((transform.position - gameCam.transform.position).sqrMagnitude > ViewDORange*ViewDORange)
                {
                    gameObject.SetActive(false);
                    if (ConstructionControl != null)
                    {
                        ConstructionControl.NearCamera = false;
                    }
                }
            }
        }
    }
}
