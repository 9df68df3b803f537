/*
 * Logs a debug line on each OnClick, confirming that clicks arrive.
 */
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class OnClickTester : MonoBehaviour
{
    public void OnClick()
    {
        Log.Debug("Click works!");
    }
}
