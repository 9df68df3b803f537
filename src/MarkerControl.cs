/*
 * Keeps a map marker at a proportional position on a scalable map, and swaps between a normal and
 * a selected sprite.
 */
using UnityEngine;

public class MarkerControl : MonoBehaviour {

    public static int Count = 0;

    public int Id;
    public Transform map;

    /// <summary>
    /// Fractions of the map size, set from outside. They are multiplied by the map's current scale
    /// every frame, so the marker follows zoom.
    /// </summary>
    public float ProportionX;
    public float ProportionY;

    private Transform _trans;

    public GameObject NormalSprite;
    public GameObject SelectSprite;

	private Vector3 _pos = Vector3.zero;

    void Start() {
        _trans = transform;
    }
	void Update() {
		_pos.x = map.localScale.x * ProportionX;
		_pos.y = map.localScale.y * ProportionY;
		_pos.z = 0;
        _trans.localPosition = _pos;
	}

    public void Select()
    {
        NGUITools.SetActive(NormalSprite,false);
        NGUITools.SetActive(SelectSprite,true);
    } 
    public void DeSelect()
    {
        NGUITools.SetActive(NormalSprite, true);
        NGUITools.SetActive(SelectSprite, false);
    } 
}
