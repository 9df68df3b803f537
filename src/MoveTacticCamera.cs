/*
 * Lets the player pan an orthographic camera by dragging. Each frame it pushes the camera back so
 * that half its orthographicSize around its local position stays within 0..1000 on x and z.
 */
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

public class MoveTacticCamera : MonoBehaviour
{
    public Camera TacticCamera;

    private Transform _tacticCameraTrans;

    void Start()
    {
        if (TacticCamera != null)
            _tacticCameraTrans = TacticCamera.transform;
    }

	void Update () {

        // Example: orthographicSize 100 keeps x and z between 50 and 950. The four checks run in
        // turn, each adjusting one bound of one axis.
        if (_tacticCameraTrans.localPosition.x - TacticCamera.orthographicSize/2 < 0)
        {
            _tacticCameraTrans.localPosition = new Vector3(
                TacticCamera.orthographicSize/2,
                _tacticCameraTrans.localPosition.y,
                _tacticCameraTrans.localPosition.z);
        }

        if (_tacticCameraTrans.localPosition.x + TacticCamera.orthographicSize/2 > 1000)
        {
            _tacticCameraTrans.localPosition = new Vector3(
                1000 - TacticCamera.orthographicSize/2,
                _tacticCameraTrans.localPosition.y,
                _tacticCameraTrans.localPosition.z);
        }
        
        if (_tacticCameraTrans.localPosition.z - TacticCamera.orthographicSize / 2 < 0)
        {
            _tacticCameraTrans.localPosition = new Vector3(
                _tacticCameraTrans.localPosition.x,
                _tacticCameraTrans.localPosition.y,
                TacticCamera.orthographicSize / 2);
        }

        if (_tacticCameraTrans.localPosition.z + TacticCamera.orthographicSize / 2 > 1000)
        {
            _tacticCameraTrans.localPosition = new Vector3(
                _tacticCameraTrans.localPosition.x,
                _tacticCameraTrans.localPosition.y,
                1000 - TacticCamera.orthographicSize / 2);
        }
        
	}

	void OnDrag(Vector2 delta)
	{
	    if (!enabled || !NGUITools.GetActive(gameObject) || TacticCamera == null) return;
        
        // Motion grows with orthographicSize and shrinks as screen height grows. At height 820 and
        // size 255 the factor is 0.5, so a 10-pixel drag moves 5 units against the converted drag
        // vector.
        _tacticCameraTrans.localPosition -= delta.ToVector3() * TacticCamera.orthographicSize / (510 * (Screen.height / 820f));
    }

    void OnClick()
    {
        
    }
}
