/*
 * Drives one screen-edge pointer that turns and slides along the UI border toward a target
 * transform or a fixed world position, measured from the object the camera follows. SetTarget and
 * SetTargetPos choose between the two modes, and SetTarget(null) switches the object off. Update
 * turns the direction into a signed angle, picks a border spot and eases toward it. FixedUpdate
 * hides the sprite while the target sits inside the camera frustum, so the pointer only shows for
 * off-screen targets.
 */
using UnityEngine;
using Net.Galreto.Warbots.ModelExt;

public class CursorControl : MonoBehaviour
{
	public WarBotCamera WBCamera;

	private Transform _transWBCamera;
	private Transform _trans;
	private Transform _target;
	private UISprite _sprite;
	public bool Show;
	private float HH;
	private float WW;
	private Vector3 toPosition;
	private Vector3 FollowVelocity;
	private Vector3 _targetPos;
	private bool _targetPosMode;
	private int stepSave = -1;

	void Start () {
		_sprite = GetComponent<UISprite>();
		_transWBCamera = WBCamera.transform;
		_trans = transform;
		toPosition = _trans.localPosition;
		HH = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>().manualHeight;
		// WW is the UI width that matches the screen aspect at the fixed UI height; for example,
		// 1920x1080 with HH 720 gives WW 1280.
		WW = (float)Screen.width * HH / (float)Screen.height;
	}

	public void SetTarget (Transform target)
	{
		if (target == null) {
			_target = null;
			gameObject.SetActive(false);
		} else {
			_targetPosMode = false;
			gameObject.SetActive(true);
			_target = target;
		}
	}

	public void SetTargetPos (Vector3 pos)
	{	
		// Unlike SetTarget, this does not reactivate the game object.
		_target = null;
		_targetPos = pos;
		_targetPosMode = true;
	}
	
	void Update () {
		int step = 0;
		bool tracking = false;
		if (_target != null || _targetPosMode) {
			if (WBCamera.Target != null){
				
				var vectorCam = (WBCamera.Target.localPosition - _transWBCamera.localPosition ).ToVector2() ;
				
				Vector2 vector;

				if (_target != null) {
					vector = (_target.localPosition - WBCamera.Target.localPosition ).ToVector2() ;
				} else {
					vector = (_targetPos - WBCamera.Target.localPosition ).ToVector2(); 
				}

				float angle = 0;
				// Vector2.Angle is unsigned (0..180), so the z sign of the cross product picks the
				// side and gives a signed angle.
				if (Vector3.Cross(vector, vectorCam).z > 0) {
					angle = - Vector2.Angle(vectorCam, vector) ;
				} else {
					angle = Vector2.Angle(vectorCam, vector) ;
				}


				_trans.localEulerAngles =  new Vector3 (0 , 0 , angle);

				float x = WW / 2;
				float y = HH / 2 ;

				// The angle is mapped onto a border edge; for example, angle 30 gives x = -30/45 *
				// WW/2 on the top edge.
				if (angle < 45 && angle > -45) {
					toPosition = new Vector3 (angle / 45 * -x , y, 0);
					step = 1;
				} else if (angle > 135 || angle < -135) {
					if (angle < 0) {
						toPosition = new Vector3 ((180 + angle) / 45 * x , -y, 0);
						step = 2;
					} else {
						toPosition = new Vector3 (-(180 - angle) / 45 * x , -y, 0);
						step = 2;
					}
				} else if (angle > 45 && angle < 135) {
					toPosition = new Vector3 (-x , -(angle - 90) / 45 * y, 0);
					step = 4;
				} else if (angle < -45 && angle > -135) {
					toPosition = new Vector3 (x , (angle + 90) / 45 * y, 0);
					step = 5;
				}

				tracking = true;
			} 
		}
		if (!tracking) {
			gameObject.SetActive(false);
		}

		// On an edge change the cursor snaps to the new spot and the velocity is cleared, so
		// SmoothDamp does not drag it across the screen.
		if (step != stepSave) {
			stepSave = step;
			_trans.localPosition = toPosition;
			FollowVelocity = new Vector3 (0, 0, 0);
		}

		_trans.localPosition = Vector3.SmoothDamp (_trans.localPosition, toPosition, ref FollowVelocity , 0.2f);

	}

	void FixedUpdate()
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(WBCamera.camera);

		Vector3 pos;

		if (_target != null) {
			pos = _target.position;
		} else if (_targetPosMode){
			pos = _targetPos;
		} else {
			return;
		}

		// A 1-unit box around the target is tested; the sprite hides while that box is visible.
		if (GeometryUtility.TestPlanesAABB (planes, new Bounds (pos, Vector3.one))) {			
			_sprite.enabled = false;
		} else {
			_sprite.enabled = true;
		}
	}
}
