using UnityEngine;

/// <summary>
/// Keeps its object over a fixed world point: the point as seen by gameCamera, placed at the same
/// spot of uiCamera's view. Like UIFollowTarget, but the point does not move with any object.
/// </summary>
public class UIFollowPosition : MonoBehaviour
{
    public Vector3 target;
    public Camera gameCamera;
    public Camera uiCamera;

    void LateUpdate()
    {
        if (gameCamera == null || uiCamera == null) return;
        Vector3 pos = gameCamera.WorldToViewportPoint(target);
        pos = uiCamera.ViewportToWorldPoint(pos);
        pos.z = 0f;
        transform.position = pos;
    }
}
