/*
 * Places a character's minimap marker each frame. It divides the target's local x and z by the
 * global map size, scales the result by the map's local scale, and sizes a view sprite to a circle
 * whose radius is mapped the same way.
 */
using UnityEngine;

public class CharacterMarkerControl : MonoBehaviour {

    public static int Count = 0;

    public int Id;
    public Transform Map;
    public Transform Trans;
	public Transform ViewSprite;

    public Transform Target;
    public UISprite Point;
    public UISprite APoint;

    public bool IsMyBot;

    public float ProportionX;
    public float ProportionY;
    public float ProportionR;

    public float Radius = 50;

    private Vector3 _pos = Vector3.zero;

    void Start() {
        Trans = transform;
    }
	public void Update() {

        // Update is public and may be called before Start has cached the transform, so the cache
        // is filled here as well.
        if (Trans == null)
        {
            Trans = transform;
        }

		ProportionX = Target.localPosition.x/ GlobalSizeMap.SizeCoordX;
		ProportionY = Target.localPosition.z/ GlobalSizeMap.SizeCoordY;

        // Only the x size and x scale are used for the radius, so the view circle stays round. For
        // example, with Radius 50, SizeCoordX 1000 and map scale x 400, r is 20 and the sprite is
        // 40 by 40.
        ProportionR = Radius / GlobalSizeMap.SizeCoordX;

        _pos.x = Map.localScale.x*ProportionX;
        _pos.y = Map.localScale.y*ProportionY;
        _pos.z = 0;

        Trans.localPosition = _pos;

        var r = Map.localScale.x * ProportionR;

        ViewSprite.localScale = new Vector3(r*2, r*2, 1);
	}
}
