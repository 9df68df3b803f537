/*
 * Pans and zooms the large minimap with drag, two-finger pinch or the arrow keys. It keeps the
 * map's aspect ratio and clamps its scale and position inside the screen borders. Every change
 * ends in CheckPosition, which also copies the map's position and scale to the fog quad and
 * refreshes the markers' anchor. A tap that is neither a drag nor a zoom becomes a preview visit
 * point.
 */
using UnityEngine;

using Net.Galreto.Warbots.Model;

public class MoveBigMiniMap : MonoBehaviour {

    public UIRoot Root;
    public Transform Parent;

    private Transform _trans;
    /// <summary>
    /// Margins in UI units between the map edges and the screen. The down border is larger than the
    /// up border.
    /// </summary>
    private float _widthBorder = 20;
    private float _heightUpBorder = 20;
    private float _heightDownBorder = 50;
    private float _width;
    private float _height;
    private float _distanceDoubleTouches;
    public MarkersControl MarkersControl;
    public Transform MiniMapBigFog;
    private bool _isZooming;
    private bool _isDraging;
    private UIAnchor _markersAnchor;

    private Vector3 _temp = Vector3.zero;

	
	/// <summary>
	/// The UI height is taken as 1220 units and the width follows the screen aspect. On a 1920x1080
	/// screen the width is 1220*1920/1080, about 2169.
	/// </summary>
	void Start () {

        _trans = transform;
        _height = 1220;
        _width = Screen.width * 1220f / Screen.height;
        _markersAnchor = MarkersControl.gameObject.GetComponent<UIAnchor>();
        _trans.localScale = new Vector3(_width, _height, 1);
        CheckScale();
        Debug.Log("MAP START 2sc=" + _trans.localScale);
	}
    void OnEnable()
    {
        _trans = transform;
        Debug.Log("MAP ENABLED");
    }

    void Update()
    {
        if (Input.touchCount == 2)
        {
            _isZooming = true;
            Touch touch1 = Input.touches[0];
            Touch touch2 = Input.touches[1];
            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                _distanceDoubleTouches = Vector2.Distance(touch1.position, touch2.position);
            }
            if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                // Zooming must keep the same map spot under the view. Position is divided by the
                // old scale here, and CheckScale multiplies it by the new scale. Changing scale
                // without this pair would drift the view.
                _trans.localPosition = new Vector3(_trans.localPosition.x / _trans.localScale.x, _trans.localPosition.y / _trans.localScale.y, 4);
                float dist = Vector2.Distance(touch1.position, touch2.position);
                // The pinch speed is 5 scale units per pixel of change in finger distance. The y
                // step is scaled by SizeMapY/SizeMapX so the map keeps its aspect ratio.
                float temp = (dist - _distanceDoubleTouches) * 5;
                _trans.localScale += new Vector3(temp, temp * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX, 0);
                _distanceDoubleTouches = dist;
                CheckScale();
            }
        }
        // The zoom and drag flags are cleared only when no finger is down. OnClick then ignores
        // the release that ends a pinch or drag.
        if (Input.touchCount == 0)
        {
            _isZooming = false;
            _isDraging = false;
        }

        // Keyboard zoom changes the scale by 30 units per frame while the key is held, using the
        // same normalise-then-CheckScale pair as the pinch.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            _trans.localPosition = new Vector3(_trans.localPosition.x / _trans.localScale.x, _trans.localPosition.y / _trans.localScale.y, 4);
            float temp = 30;
            _trans.localScale += new Vector3(temp, temp * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX, 0);
            CheckScale();
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            _trans.localPosition = new Vector3(_trans.localPosition.x / _trans.localScale.x, _trans.localPosition.y / _trans.localScale.y, 4);
            float temp = -30;
            _trans.localScale += new Vector3(temp, temp * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX, 0);
            CheckScale();
        }

        CheckPosition();
    }

    void OnDrag(Vector2 delta)
    {
        if (_isZooming == false)
        {
            // Dragging is blocked while a pinch is active, so the two gestures do not fight over
            // the position.
            _trans.localPosition += (Vector3)delta;
            CheckPosition();
            _isDraging = true;
        }
    }

    void OnClick()
    {        
        if (_isZooming == false && _isDraging == false)
        {
            Ray ray = UICamera.current.camera.ScreenPointToRay(UICamera.lastTouchPosition);
            
            RaycastHit hit;

            collider.Raycast(ray, out hit, 1000);
            // Measures the hit point from the bottom-left corner of the collider's bounds.
            // Dividing by the bounds size gives 0..1 map proportions, so a hit at the centre gives
            // 0.5, 0.5.
            float x = (hit.point.x - collider.bounds.center.x + collider.bounds.extents.x);
            float y = (hit.point.y - collider.bounds.center.y + collider.bounds.extents.y);

            MarkersControl.SetPreVisitPoint(x / collider.bounds.size.x, y / collider.bounds.size.y);
        }
    }

    /// <summary>
    /// Limits the scale to between 1x and 3x a minimum fit. Each clamp sets both axes from the
    /// map's aspect ratio. Afterwards it converts the normalised position back to UI units, so
    /// callers must divide position by scale first.
    /// </summary>
    void CheckScale()
    {

        // This is 20-50 = -30, so the height bound is _height + 30 = 1250 and the maximum is 3750.
        float height = _heightUpBorder - _heightDownBorder;
        if (_trans.localScale.x < _width - _widthBorder)
        {
            _trans.localScale = new Vector3(_width - _widthBorder, (_width - _widthBorder) * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX, 0);
        }
        if (_trans.localScale.x > (_width - _widthBorder) * 3)
        {
            _trans.localScale = new Vector3((_width - _widthBorder) * 3, (_width - _widthBorder) * GlobalSizeMap.SizeMapY / GlobalSizeMap.SizeMapX * 3, 0);
        }
        if (_trans.localScale.y < _height - height)
        {
            _trans.localScale = new Vector3((_height - height) * GlobalSizeMap.SizeMapX / GlobalSizeMap.SizeMapY, _height - height, 0);
        }
        if (_trans.localScale.y > (_height - height) * 3)
        {
            _trans.localScale = new Vector3((_height - height) * GlobalSizeMap.SizeMapX / GlobalSizeMap.SizeMapY * 3, (_height - height) * 3, 0);
        }

        _trans.localPosition = new Vector3(_trans.localPosition.x * _trans.localScale.x, _trans.localPosition.y * _trans.localScale.y, 4); 
        CheckPosition();
    }

    /// <summary>
    /// Screen space spans -_width/2.._width/2 horizontally. The map spans position ± scale/2. The
    /// right and top edges may not move inside the screen. The left and bottom edges may not move
    /// past their borders. The later checks win when both apply. Example with width 2000, scale.x
    /// 1980 and pos.x 0: the right edge 990 is short of 1000, so pos.x becomes 10 and the map spans
    /// -980..1000.
    /// </summary>
    void CheckPosition()
    {
        if ((_trans.localPosition.x+_trans.localScale.x / 2 + _width / 2) < _width)
        {
            _trans.localPosition = new Vector3(-(_trans.localScale.x / 2 - _width / 2), _trans.localPosition.y, _trans.localPosition.z);
        }
        if ((_trans.localPosition.y+_trans.localScale.y / 2 + _height / 2) < _height- _heightUpBorder)
        {
            _trans.localPosition = new Vector3(_trans.localPosition.x, -(_trans.localScale.y / 2 - _height / 2 + _heightUpBorder), _trans.localPosition.z);
        }
        if ((_trans.localPosition.x-_trans.localScale.x / 2 + _width / 2) > _widthBorder )
        {
            _trans.localPosition = new Vector3(_trans.localScale.x / 2 - _width / 2 + _widthBorder, _trans.localPosition.y, _trans.localPosition.z);
        }
        if ((_trans.localPosition.y-_trans.localScale.y / 2 + _height / 2) > _heightDownBorder)
        {
            _trans.localPosition = new Vector3(_trans.localPosition.x, (_trans.localScale.y / 2 - _height / 2 + _heightDownBorder), _trans.localPosition.z);
        }
        MiniMapBigFog.localPosition = new Vector3(_trans.localPosition.x, _trans.localPosition.y, MiniMapBigFog.localPosition.z);
        MiniMapBigFog.localScale = _trans.localScale;
        // The markers' anchor is updated now so they follow the map in the same frame.
        _markersAnchor.Update();
    }

    
}
