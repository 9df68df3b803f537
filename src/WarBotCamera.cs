/*
 * Drives a battle camera that orbits a target. Update turns one-finger drags, two-finger pinches
 * and arrow keys into pending rotate and zoom amounts, or in targeting mode moves a ground marker
 * instead. LateUpdate consumes those amounts every frame, keeps the distance within range and
 * places the camera around the target, or around the ground point under the screen centre. It then
 * pulls the camera inside nearby border polygons from cc.mmm. buttonInputZoom and
 * buttonInputRotate are shared accumulators: every handler adds to them, and LateUpdate reads and
 * zeroes them. A tap or click on the ground, when IsMouseVisible, either selects something through
 * CreateScene or sets an operational position.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.ModelExt;
public class WarBotCamera : MonoBehaviour {
	
	
	
	public Transform Target; 
	public Transform targetdebug;

	
	private float height = 20f;  
	private float width = 20f; 
	/// <summary>
	/// Camera distance from the target, kept within min and max (10 to 55) by LateUpdate. It drives
	/// the wanted height and width.
	/// </summary>
	private float distance = 60f; 
	private float angle = 45.0f; 
	private float min = 10.0f; 
	private float max = 55.0f; 
	/// <summary>
	/// Degrees of yaw per unit of buttonInputRotate.
	/// </summary>
	private float rotateStep = 1.0f; 
	private float rotateSpeed = 0.5f;  
	private float zoomStep = 0.09f;
	private float zoomSpeed = 5.0f; 
	private bool fixA = true;

	public bool IsMouseVisible;
	
	
	/// <summary>
	/// Targets that height and width ease toward each frame.
	/// </summary>
	private float heightWanted; 
	private float widthWanted; 
	private float wantedRotationAngle; 

	
	private Vector3     zoomResult;         
	private Quaternion  rotationResult; 
	private Vector3 targetAdjustedPosition;


	/// <summary>
	/// When true, LateUpdate holds the height fixed and derives width and angle from distance. This
	/// mode is checked before fixA.
	/// </summary>
	private bool fixH = false;

	/// <summary>
	/// Pending zoom and rotation from all input sources, zeroed once consumed in LateUpdate.
	/// </summary>
	float buttonInputZoom = 0;
	float buttonInputRotate = 0;
	public UILabel l_angel;
	public UILabel l_height;
	public UILabel l_dis;
	public Transform pB;
	
	public CreateScene cc;
	
	private Vector3 _startTouch;
	
	public bool IsTargeting;
	public GameObject BigMarker;
	private Camera GameCamera;
	public Camera UiCamera;

	public Transform CashTrans;

	private float AngleVelocity;
	private float CurrentAngle;
	
	// Use this for initialization
	void Start () 
	{
		heightWanted = height;
		widthWanted = width;
		wantedRotationAngle = 0.0f;    
		rotateStep = 1.0f;        
		
		zoomResult = new Vector3(0.0f, height, -width);

		GameCamera = camera;
		CashTrans = transform;
	}
	private bool _isMoved = false;
	private bool _isZoom = false;

	private bool _endMission = false;

	public Vector3 velocity; // for smoothdamp

	// Update is called once per frame
	void Update () 
	{
		// After EndMission the camera only spins, at 50 degrees per second given rotateStep 1, and
		// all input is ignored.
		if(_endMission)
		{
			buttonInputRotate += Time.deltaTime * 50;
			return;
		}
		
		if(CreateScene.Instance != null && !CreateScene.Instance.IsStartGame)
			return;
		
		if(BattleGuiController.Instance != null)
		{
			if(BattleGuiController.Instance.IsLockCamera)
				return;
			
			if(BattleGuiController.Instance.IsActiveChat)
				return;
		}
		
		RaycastHit hit = new RaycastHit();

		if(!IsTargeting)
		{
			if(Input.touchCount > 0)
			{
				if(Input.touchCount == 1)
				{
					if(!_isZoom)
					{
				
						Touch touch = Input.touches[0];
						if (touch.phase == TouchPhase.Began)
						{
							_isMoved = false;
							_touchPos = touch.position;
						}
						
						if (touch.phase == TouchPhase.Moved)
						{
							// A drag counts only once the finger is more than 10 pixels from where
							// it began (squared distance 100). Only mostly horizontal moves
							// rotate, by minus the x change.
							if((_touchPos - touch.position).sqrMagnitude > 100)
							{
							
							_isMoved = true;
							
							if(Mathf.Abs(touch.deltaPosition.x) >= Mathf.Abs(touch.deltaPosition.y))
							{
								
								buttonInputRotate -= touch.deltaPosition.x;
							}
							}
						}
						
						if (touch.phase == TouchPhase.Ended )
						{
							if(IsMouseVisible)
							{
							// && binds tighter than ||. The ground is reached by a tap that did
							// not move and hit no UI, or by any release whose UI ray hit a
							// collider outside the UI camera's layer.
							if(!_isMoved && !UICamera.Raycast(touch.position, out hit) || hit.distance > 0.0f && hit.collider.gameObject.layer != UiCamera.gameObject.layer)
							{
								Ray ray = GameCamera.ScreenPointToRay(Input.GetTouch(0).position);
								// The ground is the plane y = 0. Picked points are lifted to y
								// 0.2.
								Plane playerPlane = new Plane(Vector3.up, 0);
								float hitdist = 0.0f;
								
								if (playerPlane.Raycast (ray, out hitdist)) 
								{
									Vector3 targetPoint = ray.GetPoint(hitdist);
									targetPoint.y = 0.2f;
									// Selecting something takes priority; when SelectAborigine
									// returns true, no operational position is set.
									if(CreateScene.Instance.SelectAborigine(targetPoint))
										return;
									CreateScene.Instance.SetOperationalPosition(targetPoint);
								}
							}
							}
						}
					}
				}
				else if(Input.touchCount == 2)
				{
					// _isZoom stays true until all fingers are lifted and the mouse button is up,
					// so a pinch that ends with one finger down does not turn into rotation.
					_isZoom = true;
					Touch touch0 = Input.touches[0];
					Touch touch1 = Input.touches[1];
					
					if(touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
					{
						_distanceDoubleTouches = Vector2.Distance(touch0.position, touch1.position);
					}
					
					if (touch0.phase == TouchPhase.Moved || touch0.phase == TouchPhase.Stationary)
					{
						if(touch1.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Stationary)
						{
							float dis = Vector2.Distance(touch0.position, touch1.position);
							// Example: fingers 200 pixels apart moving to 230 add 30. LateUpdate
							// multiplies this by zoomStep 0.09, so the distance shrinks by 2.7.
							buttonInputZoom += dis - _distanceDoubleTouches;
							
							_distanceDoubleTouches = dis;
						}
					}
				}
			}
			else if(!Input.GetMouseButton(0))
			{
				// Reset only when no touch is active and the left mouse button is up.
				_isZoom = false;
				_isMoved = false;
			}
		}
		else
		{
			SetMarker();
		}
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			// One key press queues 50 degrees of yaw.
			buttonInputRotate += 50;
		}
		
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			buttonInputRotate -= 50;
		}
		
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			// 0.3 times zoomStep 0.09 changes the distance by only 0.027 per press.
			buttonInputZoom += 3 / 10.0f;
		}
		
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			buttonInputZoom -= 3 / 10.0f;
		}
	}

	/// <summary>
	/// While a touch moves or the mouse button is held, puts BigMarker where the pointer ray meets
	/// the ground. On the first frame with neither, it hides the marker, leaves targeting and fires
	/// ActiveImpactLand at the marker's last position.
	/// </summary>
	public void SetMarker()
	{
		Vector3 pos = Vector3.zero;
		bool key = false;
		if (Input.touchCount >= 1 && Input.touches[0].phase == TouchPhase.Moved)
		{
			pos = Input.touches[0].position;
			key = true;
		}
		
		if (Input.GetMouseButton(0))
		{
			pos = Input.mousePosition;
			key = true;
		}
		
		if (key)
		{			
			RaycastHit hit = new RaycastHit();
			// While the UI raycast hits the UI camera's layer, the marker is neither moved nor
			// released.
			if(UICamera.Raycast(Input.mousePosition, out hit) && hit.distance > 0.0f && hit.collider.gameObject.layer == UiCamera.gameObject.layer)
				return;
			
			_useMouse = true;
			_useTouch = true;
			if(!BigMarker.activeSelf)
				BigMarker.SetActive(true);
			Ray ray = GameCamera.ScreenPointToRay(pos);
			Plane playerPlane = new Plane(Vector3.up, 0);
			float dist = 0;
			
			if (playerPlane.Raycast (ray, out dist)) 
			{
				Vector3 targetPoint = ray.GetPoint(dist);
				targetPoint.y = 0.2f;
				BigMarker.transform.position = targetPoint;
			}
		}
		
		
		if(!key)
		{
			if(BigMarker.activeSelf)
			{
				IsTargeting = false;
				BigMarker.SetActive(false);
				CreateScene.Instance.ActiveImpactLand(BigMarker.transform.position.ToVector2());
			}
		}
	}
	
	/// <summary>
	/// Mouse version of the one-finger handling: release picks a ground point, press records the
	/// start, and a held drag rotates or zooms.
	/// </summary>
	public void MouseMovieCamera()
	{
		if(Input.GetMouseButtonUp(0)) 
		{
			_mousePos = Vector3.zero;
			
			if(IsMouseVisible)
			{
				RaycastHit hit = new RaycastHit();
				if(!_isMoved && !UICamera.Raycast(Input.mousePosition, out hit) || hit.distance > 0.0f && hit.collider.gameObject.layer != UiCamera.gameObject.layer) 
				{
					Ray ray = GameCamera.ScreenPointToRay(Input.mousePosition);
					Plane playerPlane = new Plane(Vector3.up, 0);
					float dist = 0;
					
					if (playerPlane.Raycast (ray, out dist)) 
					{
						Vector3 targetPoint = ray.GetPoint(dist);
						targetPoint.y = 0.2f;
						if(CreateScene.Instance.SelectAborigine(targetPoint))
							return;
						CreateScene.Instance.SetOperationalPosition(targetPoint);
					}
				}
			}
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			_isMoved = false;
			_mousePos = Input.mousePosition;
		}
		// A zero _mousePos means no press was recorded. A drag starts once the cursor is more than
		// about 3.2 pixels away (squared 10).
		if(Input.GetMouseButton(0) && _mousePos != Vector3.zero && Vector2.SqrMagnitude(_mousePos - Input.mousePosition) > 10 )
		{
			_isMoved = true;
			
			if(Mathf.Abs(Input.mousePosition.x - _mousePos.x) >= Mathf.Abs(Input.mousePosition.y - _mousePos.y))
			{
				buttonInputRotate -= Input.mousePosition.x - _mousePos.x;
			}
			else
			{
				buttonInputZoom += Input.mousePosition.y - _mousePos.y;
			}
			// These scale the whole pending amounts, including any already queued this frame.
			// Example: a 16-pixel horizontal drag queues -16, then /8 gives -2 degrees. _mousePos
			// then moves on, so each frame uses only its own delta.
			buttonInputZoom *= 0.3f;
			buttonInputRotate /= 8;
			_mousePos = Input.mousePosition;
		}
	}
	
	bool _useTouch = false;
	bool _useMouse = false;
	float _distanceDoubleTouches = 0;
	Vector3 _mousePos = Vector3.zero;
	Vector2 _touchPos = Vector3.zero;
	
	/// <summary>
	/// IsMouseVisible is true only when the target has a WarbotControl owned by the logged-in
	/// account. It gates ground picks here and the impact controls in the battle GUI.
	/// </summary>
	public void SetTarget(Transform target)
	{
		Target = target;
		if(Target != null && Target.gameObject.GetComponent<WarbotControl>() != null && 
		   Target.gameObject.GetComponent<WarbotControl>().AccountId == PlayerContext.Account.Id)
		{
			IsMouseVisible = true;
		}
		else
		{
			IsMouseVisible = false;
		}
		
		BattleGuiController.Instance.SetActiveImpacts(IsMouseVisible);
	}
	
	private void LateUpdate()
	{
		Vector3 wanted = Vector3.zero;
		
		if(Target == null)
		{
			// With no target, the pivot is the ground point under the screen centre, so the camera
			// orbits what it faces. If that ray misses the plane, the pivot stays at the origin.
			Ray ray = GameCamera.ScreenPointToRay(new Vector2(Screen.width/2, Screen.height/2));
			Plane playerPlane = new Plane(Vector3.up, 0);
			float dist = 0;
			
			if (playerPlane.Raycast (ray, out dist)) 
			{
				wanted = ray.GetPoint(dist);
			}
		}
		else
		{
			wanted = Target.position;
		}
		
		float zoom = Input.GetAxis("Mouse ScrollWheel");
	
		distance -= zoomStep * zoom;
		distance -= zoomStep * buttonInputZoom;
		buttonInputZoom = 0;
		
		distance = Mathf.Clamp (distance, min, max);
		if(fixH)
		{
			heightWanted = height;
			if(distance > heightWanted)
			{
				widthWanted = Mathf.Sqrt(distance * distance - heightWanted * heightWanted);
			}
			// Width follows from Pythagoras. For distance 50 and height 20, width is sqrt(2500 -
			// 400) ≈ 45.8 and the angle ≈ 23.6 degrees. When distance is not above height, width
			// keeps its last value.
			angle = Mathf.Atan(heightWanted/widthWanted) * Mathf.Rad2Deg;
		}
		else if(fixA)
		{
			angle = 45f;
			// The pitch flattens as the camera zooms in. At distance 55 the angle is 45. At
			// distance 10 it is 45 - (5.5 - 1) * 2.5 = 33.75, giving height ≈ 5.56 and width ≈
			// 8.31.
			angle -= (max/10 - distance/10) * 2.5f;
			
			heightWanted = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad)) * distance;
			widthWanted = Mathf.Abs(Mathf.Cos(angle * Mathf.Deg2Rad)) * distance;
		}
		
		// Eases by deltaTime * 5 of the gap; at 60 frames per second that is about 8% per frame.
		height = Mathf.Lerp(height, heightWanted, Time.deltaTime * zoomSpeed);
		width = Mathf.Lerp(width, widthWanted, Time.deltaTime * zoomSpeed);
		
		zoomResult = new Vector3(0.0f, height, -width);

		wantedRotationAngle += buttonInputRotate * rotateStep;
		buttonInputRotate = 0;
		
		// Rotate Camera
		if(Mathf.Abs(wantedRotationAngle) > 0.05f)
		{
			float w2 = wantedRotationAngle;
			transform.Rotate(0, w2, 0);
			wantedRotationAngle -= w2;
		}
		
		// Only the yaw is kept, so the offset (0, height, -width) is swung around the target to
		// sit behind it along the camera's facing.
		float currentRotationAngle = transform.eulerAngles.y; 
		rotationResult = Quaternion.Euler(0.0f , currentRotationAngle , 0.0f); 
		
		targetAdjustedPosition = rotationResult * zoomResult;
		Vector3 targetPositionWithOffset = wanted + Vector3.zero;
		targetPositionWithOffset.y = 0;
		
		Vector3 wantedCameraPos  = wanted + targetAdjustedPosition;
		Vector3 wantedCameraLook = targetPositionWithOffset;
		Vector3 currentCameraPos = transform.position;
		
		// Setting the position here lets the border test below read the unsmoothed planned spot.
		// The final position is then smoothed from currentCameraPos.
		transform.position = wantedCameraPos;
		transform.LookAt(wantedCameraLook);
		
		if(l_angel != null)
		{
			l_angel.text = "A = " + angle.ToString("0.#");
		}
		
		if(l_height != null)
		{
			l_height.text = "H = " + height.ToString("0.#");
		}
		
		if(l_dis != null)
		{
			l_dis.text = "D = " + distance.ToString("0.#");
		}
		
		Vector2 positionInterscect = Vector2.zero;
		
		//Border
		if(cc.mmm != null && cc.mmm.Count > 0)
		{
			// Each border polygon is used only if its first vertex is within 200 units of the
			// target. Only its edges with an end within 100 units are tested.
			foreach(List<Vector3> border in cc.mmm)
			{
				if((border[0] - wanted).sqrMagnitude > 200 * 200)
					continue;
				
				Vector2 pre0;
				Vector2 next0;
				
				Vector2 positionInterscect2 = new Vector2();
				
				Vector2 position = transform.position.ToVector2();
				
				for(int i = 0; i < border.Count; i++)
				{
					if(i  == 0)
					{
						pre0 = border[border.Count - 1].ToVector2();
						next0 = border[i].ToVector2();
					}
					else
					{
						pre0 = border[i - 1].ToVector2();
						next0 = border[i].ToVector2();
					}
					int iPre = i == 0 ? border.Count - 1 : i - 1;
					if((border[iPre] - wanted).sqrMagnitude >= 100 * 100 && (border[i] - wanted).sqrMagnitude >= 100 * 100)
						continue;
					// Tests the edge against the segment from the planned camera spot to the
					// target.
					if(LineIntersection(pre0, next0, position, wanted.ToVector2(), ref positionInterscect2))
					{
						// Keeps the hit nearest the target. A zero vector stands for no hit yet,
						// so a hit exactly at the origin is treated as none.
						if((positionInterscect2- wanted.ToVector2()).sqrMagnitude < (positionInterscect - wanted.ToVector2()).sqrMagnitude || positionInterscect == Vector2.zero)
						{
							// Moves the hit 5% toward the target so the camera rests just inside
							// the border.
							positionInterscect = Vector2.Lerp(positionInterscect2, wanted.ToVector2(), 0.05f);
						}
					}
				}
				
			}
		}
		bool isSmooth = true;
		float smoothTime = 0.05f;
		// On a hit, the camera goes horizontally to the border point while keeping its planned
		// height.
		if(positionInterscect != Vector2.zero)
		{
			isSmooth = false;
			Vector3 v = positionInterscect.ToVector3();
			v.y = transform.position.y;
			wantedCameraPos= v;
		}

		// Smooths toward the goal over about 0.05 seconds; velocity carries the damping state
		// between frames.
		transform.position = Vector3.SmoothDamp(currentCameraPos, 
		                                        wantedCameraPos, ref velocity, smoothTime);

		transform.LookAt(wanted);
	}
	
	#region MapMath
	private void OnFixHeight(bool check)
	{
		fixH = check;
	}
	
	private void OnFixAngle(bool check)
	{
		fixA = check;
	}
	
	/// <summary>
	/// These handlers replace pending zoom rather than add to it, while the left and right handlers
	/// add 10 degrees of yaw.
	/// </summary>
	private void OnFoward()
	{
		
		buttonInputZoom = 1;
		
	}
	
	private void OnBack()
	{
		
		buttonInputZoom = -1;
	}
	
	private void OnLeft()
	{
		buttonInputRotate += 10;
	}
	
	private void OnRight()
	{
		buttonInputRotate += -10;
	}
	
	/// <summary>
	/// Tests segment p1-p2 against segment p3-p4, with endpoints included. Cheap bounding-box
	/// rejections on x and y come first, then the parametric fractions along each segment must both
	/// lie in 0..1. Example: p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) gives numerator 2 and
	/// denominator 4, so alpha is 0.5 and the intersection is (1,0).
	/// </summary>
	public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
	{ 
		float ax = p2.x - p1.x;
		float bx = p3.x - p4.x;
		float lowX, highX;
		
		// bounding box test on x
		if (ax < 0)
		{
			lowX = p2.x;
			highX = p1.x;
		}
		else
		{
			highX = p2.x;
			lowX = p1.x;
		}
		
		if (bx > 0)
		{
			if (highX < p4.x || p3.x < lowX)
				return false;
		}
		else if (highX < p3.x || p4.x < lowX)
		{
			return false;
		}
		
		float ay = p2.y - p1.y;
		float by = p3.y - p4.y;
		float lowY, highY;
		
		// bounding box test on y
		if (ay < 0)
		{
			lowY = p2.y;
			highY = p1.y;
		}
		else
		{
			highY = p2.y;
			lowY = p1.y;
		}
		
		if (by > 0)
		{
			if (highY < p4.y || p3.y < lowY)
				return false;
		}
		else if (highY < p3.y || p4.y < lowY)
		{
			return false;
		}
		
		float cx = p1.x - p3.x;
		float cy = p1.y - p3.y;
		float alphaNumerator = by * cx - bx * cy;
		float denominator = ay * bx - ax * by;
		
		if (denominator > 0)
		{
			if (alphaNumerator < 0 || alphaNumerator > denominator)
				return false;
		}
		else if (alphaNumerator > 0 || alphaNumerator < denominator)
		{
			return false;
		}
		
		float betaNumerator = ax * cy - ay * cx;
		
		if (denominator > 0)
		{
			if (betaNumerator < 0 || betaNumerator > denominator)
				return false;
		}
		else if (betaNumerator > 0 || betaNumerator < denominator)
		{
			return false;
		}
		
		// A zero denominator passes the sign checks only when both numerators are zero, and is
		// rejected here.
		if (denominator == 0)
		{
			return false; // collinear segments
		}
		
		intersection.x = p1.x + alphaNumerator * ax / denominator;
		intersection.y = p1.y + alphaNumerator * ay / denominator;
		
		return true;
	}
	
	
	/// <summary>
	/// True when the product is not negative, so a zero on either side counts as the same sign.
	/// </summary>
	private static bool same_sign(float a, float b) 
	{ 
		return a * b >= 0; 
	} 
	
	/// <summary>
	/// Sets Target directly, without updating IsMouseVisible as SetTarget does.
	/// </summary>
	public void DebugTarget()
	{
		Target = targetdebug;
	}
	
	public void EndMission()
	{
		_endMission = true;
	}
	#endregion
	
}
