/*
 * Drives a tactical orthographic camera. In edit mode a click or tap on the ground plane adds a
 * waypoint marker. Otherwise it zooms in on the clicked spot, and while zoomed the view is clamped
 * to x 0..990 and z 0..540. UnZoom restores the position and size saved in Start.
 */
using UnityEngine;

using Net.Galreto.Warbots.ModelExt;

public class TacticCameraControl : MonoBehaviour {

    public GameObject PrefabWayPoint;
    public GameObject ParentMarkers;
    public GameObject ParentPoints;
    public bool IsEditVisitPoints;
    public bool IsZoom;
    private Vector3 _startPos;
    private float _startOrthoSize;
    
    public GameObject BrifingButton;
    public GameObject BackButton;
    public GameObject EditWayButton;

    private Transform _trans;

    /// <summary>
    /// The start position and viewport size are saved so UnZoom can restore the overview.
    /// </summary>
    void Start()
    {
       
       _startPos = this.transform.localPosition;
       _startOrthoSize = this.GetComponent<UIViewport>().fullSize;
       
       _trans = this.transform;
    }

    void Update()
    {
        
        // Fires on a mouse release with no touches, or on the first frame of a single touch. The
        // ray below always uses Input.mousePosition.
        if ((Input.GetMouseButtonUp(0) && Input.touchCount == 0) ||
            (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began))
        {
            if (IsEditVisitPoints)
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                // The ground is taken as the horizontal plane at y = 0. Clicks that miss it, or
                // fall outside this camera's pixel rect, are ignored.
                Plane groundPlane = new Plane(Vector3.up, 0);
                float rayDistance = 0.0f;
                if (groundPlane.Raycast(ray, out rayDistance))
                {
                    if (camera.pixelRect.Contains(Input.mousePosition))
                    {
                        Vector3 position = ray.GetPoint(rayDistance);
                        // An empty GameObject marks the ground hit. The waypoint prefab follows it
                        // through UIFollowTarget, using this same camera as both game and UI
                        // camera.
                        GameObject fakePoint = new GameObject();
                        fakePoint.transform.parent = ParentPoints.transform;
                        fakePoint.transform.localPosition = position;
                        GameObject point = (GameObject)GameObject.Instantiate(PrefabWayPoint);
                        UIFollowTarget _uiTarget = point.GetComponent<UIFollowTarget>();
                        _uiTarget.target = fakePoint.transform;
                        _uiTarget.gameCamera = camera;
                        _uiTarget.uiCamera = camera;
                        point.transform.parent = ParentMarkers.transform;
                        point.transform.localRotation = Quaternion.identity;
                    }

                }
            }
            else if(!IsZoom)
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                Plane groundPlane = new Plane(Vector3.up, 0);
                float rayDistance = 0.0f;
                if (groundPlane.Raycast(ray, out rayDistance))
                {
                    if (camera.pixelRect.Contains(Input.mousePosition))
                    {
                        Vector3 position = ray.GetPoint(rayDistance);
                        Debug.Log("intersect="+position);
                        
                        // Zooming sets the viewport size to 150 and places the camera 400 units
                        // above the hit point. Further clicks only act in edit mode until UnZoom
                        // clears IsZoom.
                        this.GetComponent<UIViewport>().fullSize = 150;
                        this.transform.position = position + Vector3.up * 400;
                        IsZoom = true;

                        NGUITools.SetActive(BackButton,true);
                        NGUITools.SetActive(this.BrifingButton, false);
                    }
                }
            }
        }


        if (IsZoom)
        {
            Debug.Log("wwww=" + camera.aspect * camera.orthographicSize + " hhhh=" + camera.orthographicSize + " pos="+_trans.position);
            // The visible half-width is aspect*orthographicSize and the half-height is
            // orthographicSize. With aspect 1.5 and size 150, a camera at x 100 is pushed to x 225
            // so the view's left edge sits at 0.
            if (_trans.position.x - camera.aspect * camera.orthographicSize < 0)
            {

                _trans.position = new Vector3(camera.aspect * camera.orthographicSize, _trans.position.y, _trans.position.z);
            }
            if (_trans.position.x + camera.aspect * camera.orthographicSize > 990)
            {
                _trans.position = new Vector3(990 - camera.aspect * camera.orthographicSize, _trans.position.y, _trans.position.z);
            }
            if (_trans.position.z - camera.orthographicSize < 0)
            {
                _trans.position = new Vector3(_trans.position.x, _trans.position.y, camera.orthographicSize);
            }
            if (_trans.position.z + camera.orthographicSize > 540)
            {
                _trans.position = new Vector3(_trans.position.x, _trans.position.y, 540 - camera.orthographicSize);
            }
        }
        else
        {
            
        }
    }
    /// <summary>
    /// Does nothing unless zoomed. Otherwise it restores the saved position and size and swaps the
    /// back button for the briefing button.
    /// </summary>
    public void UnZoom()
    {
        if (IsZoom)
        {
            IsZoom = false;
            this.transform.localPosition = _startPos;
            this.GetComponent<UIViewport>().fullSize = _startOrthoSize;
            
            NGUITools.SetActive(BackButton, false);
            NGUITools.SetActive(BrifingButton, true);
        }
    }
    public void EditVisitPoints()
    {
    }
}
