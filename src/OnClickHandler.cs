/*
 * Stores one click action and runs it from OnClick when set.
 */
using UnityEngine;

public class OnClickHandler : MonoBehaviour
{

    public System.Action OnClickHandlers;

    public void OnClick()
    {
        if (OnClickHandlers != null)
        {
            OnClickHandlers();
        }
    }
}
