/*
 * Reposition turns the anchor on. The next Update clears Refresh, and the Update after that turns
 * the anchor off again.
 */
using UnityEngine;

public class UpdateAnchorBySignal : MonoBehaviour
{

    public UIAnchor Anchor;
    public bool Refresh;
    

    public void Reposition()
    {
        Refresh = true;
        Anchor.enabled = true;
    }

    public void Update()
    {
        if (Refresh)
        {
            Refresh = false;
        }
        else
        {
            Anchor.enabled = false;
        }
    }

}
