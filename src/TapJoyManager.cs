/*
 * An empty component whose Start method and ad handler do nothing.
 */
using UnityEngine;

public class TapJoyManager : MonoBehaviour
{
    private void Start()
    {
    }

	void TapjoyAndroidManagerOnFullScreenAdDidLoadEvent (bool b)
	{
	}
}
