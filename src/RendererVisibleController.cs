/*
 * Every 0.2 seconds, activates this object when it is within 180 units of gameCam and deactivates
 * it beyond that. It sets layer 31 on show and layer 0 on hide.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;

public class RendererVisibleController : MonoBehaviour
{
    public Camera gameCam;
    private const float Distance = 180f;

    // Use this for initialization
    void Start()
    {
        InvokeRepeating("MakeVisible", 0f, 0.2f);
    }

    void MakeVisible()
    {
        if (!gameObject.activeSelf)
        {
            if (gameCam != null)
            {
                // Comparing squared lengths with 180 × 180 = 32400 avoids a square root. Local
                // positions are compared directly, so both objects must share a parent space for
                // this to be a true distance.
                if ((transform.localPosition - gameCam.transform.localPosition).sqrMagnitude <= Distance*Distance)
                {
                    gameObject.layer = 31;
                    gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (gameCam != null)
            {
                if ((transform.localPosition - gameCam.transform.localPosition).sqrMagnitude > Distance * Distance)
                {
                    gameObject.layer = 0;
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
