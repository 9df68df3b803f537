/*
 * Each frame places this marker over the camera target's position after subtracting (500,0,250),
 * scaled by the map's x scale over 1000.
 */
using UnityEngine;
using Net.Galreto.Warbots.ModelExt;

public class PointFollowBot : MonoBehaviour
{
    private Transform _trans;
    public WarBotCamera Camera;
    public UITexture Map;

    void Start () {
       _trans = transform;
	}
	void Update () {
        if(Camera.Target != null && Map != null)
        {
            _trans.localPosition = (Camera.Target.localPosition-new Vector3(500,0,250)).ToVector2()*Map.cachedTransform.localScale.x/1000;
        }
	}
}
