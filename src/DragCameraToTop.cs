/*
 * Moves a draggable camera when RepositionNow is set. It either places the camera at a height
 * worked out from the root's manual height and a percent offset, or scrolls it by a fixed amount.
 * Update runs Reposition and then clears the flag, so each request runs once.
 */
using UnityEngine;

public class DragCameraToTop : MonoBehaviour
{

    public UIDraggableCamera DragCamera;
    public UIRoot Root;
    public bool IsStaticPosition;
    public int ProcentOffsetY;
    public bool RepositionNow;
    
    public void Reposition()
    {
        if (DragCamera == null)
        {
            DragCamera = GetComponent<UIDraggableCamera>();
        }
        if (IsStaticPosition)
        {
            int posYForDraw = Root.manualHeight / 2 ;
            int procentOfPos = Root.manualHeight / 100 ;
            Vector3 pos = DragCamera.transform.localPosition;
            // Integer division applies. With manualHeight 640 and ProcentOffsetY 10, procentOfPos
            // is 6 and posYForDraw is 320, so y becomes 60 - 320 + 10 = -250. With ProcentOffsetY
            // 0, y keeps its value and then has 310 subtracted.
            pos.y = (ProcentOffsetY != 0 ? ProcentOffsetY * procentOfPos : pos.y) - posYForDraw + 10 ;
            DragCamera.transform.localPosition = pos;
        }
        else
        {
            DragCamera.Scroll(-100);
        }
    }


    public void Update()
    {
        if (RepositionNow)
        {
            Reposition();
            RepositionNow = false;
        }
    }
}
