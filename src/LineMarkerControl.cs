/*
 * Draws a straight line between two world points on the minimap. It places the marker at the
 * mapped start point, rotates it toward the end point, and stretches the line sprite's x scale to
 * the mapped length.
 */
using UnityEngine;

public class LineMarkerControl : MonoBehaviour {

    public static int Count = 0;

    public int Id;
    public Transform Map;
    private Transform _trans;

    public Vector2 PointStart;
    public Vector2 PointEnd;
    public Vector2 MapPointStart;
    public Vector2 MapPointEnd;

    public UISprite Line;

	private Vector3 _vec = Vector3.zero;

    void Start() {
        _trans = transform;
    }

	void Update() {

        _vec.x = (Map.localScale.x * PointStart.x / GlobalSizeMap.SizeCoordX);
        _vec.y = (Map.localScale.y * PointStart.y / GlobalSizeMap.SizeCoordY);
        _vec.z = 0;


        _trans.localPosition = _vec;

        // MapPointStart and MapPointEnd hold map-space coordinates and are used only for the
        // length. The angle below is taken from the unscaled world points.
        MapPointStart.x = (Map.localScale.x * PointStart.x / GlobalSizeMap.SizeCoordX);
        MapPointStart.y = (Map.localScale.y * PointStart.y / GlobalSizeMap.SizeCoordY);

        MapPointEnd.x = (Map.localScale.x * PointEnd.x / GlobalSizeMap.SizeCoordX);
        MapPointEnd.y = (Map.localScale.y * PointEnd.y / GlobalSizeMap.SizeCoordY);
		// Vector2.Angle returns an unsigned angle from 0 to 180, so the sign is set by hand. For
		// start (0,0) and end (100,-100), the start is higher, so the rotation becomes -45
		// degrees.
		if (PointStart.y > PointEnd.y)
		{
			_trans.localEulerAngles = new Vector3(0, 0, -Vector2.Angle(PointEnd - PointStart, Vector2.right));
		}
		else
		{
			_trans.localEulerAngles = new Vector3(0, 0, Vector2.Angle(PointEnd - PointStart, Vector2.right));
		}
		
		float distation = Vector2.Distance(MapPointStart, MapPointEnd);



		// The sprite's x scale becomes the mapped length, and its y and z scales are kept.
		_vec.x = distation;
		_vec.y = Line.cachedTransform.localScale.y;
		_vec.z = Line.cachedTransform.localScale.z;

        Line.cachedTransform.localScale = _vec;
	}
}
