/*
 * Shows one server-driven aborigine (a native creature) in the scene and keeps it in step with the
 * server. SetStart places the creature and sets its health and life phase. SetState then applies
 * each diff. It restarts a timed blend that Update plays out: position over one second, rotation
 * over half a second. Health changes and death handling run a little later through Unity Invoke
 * delays. A floating HUD exists only while NearFromCamera is set and the creature is alive and
 * active. Map markers follow SetVisible, and boss info is shown or hidden by a once-a-second
 * camera check.
 */
using System.Collections.Generic;
using Assets.Scripts.UI._3DGUI;
using NewEffectManager;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Mission;
using NewSoundManager;
using UnityEngine;
using Object = UnityEngine.Object;
using AnimationManager;

	///<summary>
	/// Отображение аборигенов
	///</summary>
	public class AborigineControl : BaseControl
	{
		public enum StatesAnimation
		{
			Idle,
			Move,
			Melee,
			Fire,
			Death,
			Support
		}
		public Net.Galreto.Warbots.Model.AborigineRace Race;
		public Net.Galreto.Warbots.Model.AborigineKind Kind;
		public Net.Galreto.Warbots.Model.DangerType Danger;
		public string ModelId;

		private Transform _transform;
		/// <summary>
		/// Lazily caches the Transform. Unity's overloaded truth test on objects makes an unset or
		/// destroyed cached transform count as false, so it is fetched again.
		/// </summary>
		public Transform CashTrans
		{
			get{
				return _transform?_transform:_transform = GetComponent<Transform>() as Transform;
			}
		}

		/// <summary>
		/// Interpolation state shared by SetStart, SetState and SeeToTarget and consumed by Update.
		/// The 2D positions put their y into local z.
		/// </summary>
		private float _startTime;
		private Vector2 _toPos;
		private Vector2 _fromPos;
		private float _speed;
		private Quaternion _fromAngle;
		private Quaternion _toAngle;

		private float _defaultSpeed;
		private float _defaultRotateSpeed;
		private float _defaultFireRate;
		public AnimationManager.AnimationTypes CurrnetAnimation;
		public AnimationManager.BaseAborigineAnimation AnimationControl;
		private StatesAnimation? _currentState;
		public AborigineDiffProperty CurrentDiff;
		public Animation Animations;
		public int MaxHealth, CurrentHealth;
		/// <summary>
		/// Health from the latest diff that has not been shown yet. CurrentHealth catches up only
		/// when InvokeChangeHealth runs.
		/// </summary>
		private int _needHealth;

		public int MaxShield;
		public int CurrentShield;
		private int _needShield;

		public HUDTextAborigine HUD;
		public UIFollowTarget HUDFollow;
		public GameObject Marker;
		public bool IsCorpse;
		public Camera GameCamera;
		public Camera UiCamera;
		private Vector3 _deadPosition;
		public bool dbg;
		public bool NearFromCamera;
		private bool _visibleByBots;
		/// <summary>
		/// Latest visibility request. The delayed SlowMakeUnVisible checks it so that a hide is
		/// skipped if visibility was requested again in the meantime.
		/// </summary>
		private bool _wantVisibleByBots;
		public Net.Galreto.Warbots.Model.AborigineLifePhase CurrentLifePhase;
		public string TypeId;
		public string AborigenPass;
		void Start()
		{
			
			Animations = GetComponent<Animation>();
			AnimationControl = GetComponent<AnimationManager.BaseAborigineAnimation>();
			// Polls the boss info block check once per second from the first frame.
			InvokeRepeating("MakeVisible",0f,1f);

			// Attaches the model's constant effects and sounds. Dead detaches the same entries
			// using the same root lookup.
			var prop = AnimationClipModel.GetConstEffectByModel(ModelId);
			if (prop != null)
			{
                foreach (EffectInformation p in prop)
                {
                    Transform t = CashTrans;
                    if (!string.IsNullOrEmpty(p.RootName))
                    {
                        t = GameObjectFactory.FindChildLowercase(CashTrans, p.RootName);
                    }
                    // A missing named child, or an empty root name, falls back to the creature's
                    // own transform.
                    if (t == null)
                    {
                        t = CashTrans;
                    }
                    EffectManager.Instance.AddStaticEffect(t.gameObject, p.NameEffect, p.DelayEffect);
                    SoundsManager.Instance.AddSound(t.gameObject, p.NameSound, p.DelayEffect, 1);
                }
			}
		}

        public byte AborigineID = 1;
        public float Pitch = 1f;
        public List<Transform> SurfsAbo = new List<Transform>();
        void Update()
		{

			// A HUD is built lazily only for a live creature in the АКТИВНАЯ phase while it is
			// near the camera. In every other case any existing HUD is destroyed.
			if (NearFromCamera && !IsCorpse && CurrentLifePhase == Net.Galreto.Warbots.Model.AborigineLifePhase.АКТИВНАЯ)
			{
                if (HUDFollow == null)
				{

					// Instantiates the HUD prefab under the NGUI HUD root and makes it follow this
					// transform between the game camera and the UI camera.
					GameObject hud = NGUITools.AddChild(HUDRoot.go, Resources.Load("ABOHUDTextNew") as GameObject);
					UIFollowTarget ft = hud.GetComponent<UIFollowTarget>();
					ft.target = CashTrans;
					ft.gameCamera = GameCamera;
					ft.uiCamera = UiCamera;
	                HUD = ft.HudGo.GetComponent<HUDTextAborigine>();
					HUD.SetHealth(CurrentHealth, MaxHealth );
					HUDFollow = ft;
				}
			}
			else if (HUDFollow != null ) 
			{
				NGUITools.Destroy(HUDFollow.gameObject);
			}

		    if (_removeCorpse)
		    {
                // After RemoveCorpse, the body sinks one unit per second. From a local y of 0 it
                // passes -10 after about ten seconds, and then the whole object is destroyed.
                CashTrans.localPosition += Vector3.down * Time.deltaTime;
                 if (CashTrans.localPosition.y < -10)
		        {
                    Destroy(this.gameObject);
		        }
		    }

			// Corpses skip the movement blend, but the sinking above still runs for them.
			if (IsCorpse)
			{
				return;
			}
			//чтобы не было полуиз за препятствий
			if (Time.time - _startTime > 1.1f)
			{
				return;
			}
			// Mathf.Lerp clamps t to 0..1, so the move takes one second. For example, half a
			// second after SetState the creature is halfway from _fromPos to _toPos, and height is
			// pinned to 0.
			CashTrans.localPosition = new Vector3(Mathf.Lerp(_fromPos.x, _toPos.x, Time.time - _startTime), 0,
				Mathf.Lerp(_fromPos.y, _toPos.y, Time.time - _startTime));

			// Turns under 90 degrees blend over half a second. Larger turns snap straight to the
			// target rotation.
			if (Mathf.Abs(Quaternion.Angle(_fromAngle, _toAngle)) < 90f)
			{
				CashTrans.localRotation = Quaternion.Lerp(_fromAngle, _toAngle, (Time.time - _startTime)/0.5f);
			}
			else
			{
				CashTrans.localRotation = _toAngle;
			}
		}

		private bool _removeCorpse;
        public override void SetState(CharacterDiffProperty prop)
        {
			// The diff must be an AborigineDiffProperty, otherwise the cast throws.
			var p = (AborigineDiffProperty) prop;
			if (dbg)
			{
				((CommonAborigine)AnimationControl).dbg = true;	
			}
            CurrentDiff = p;
			if (p.DirtyLifePhase)
			{
				// Any phase other than ТРУП re-enables the surface child objects.
				CurrentLifePhase = p.LifePhase;
				if (CurrentLifePhase != Net.Galreto.Warbots.Model.AborigineLifePhase.ТРУП)
				{
					foreach (Transform surfsAbo in SurfsAbo)
					{
						surfsAbo.gameObject.SetActive(true);
					}
				}
			}
            // Every diff restarts the blend clock. The previous target becomes the start point, so
            // a creature that has no new position stays where it was last sent.
            _startTime = Time.time;
            _fromAngle = _toAngle;
            _fromPos = _toPos;
            if (p.DirtyX || p.DirtyY)
            {
                // A new move starts from the actual current position, so an update that arrives
                // mid-move continues from there without a jump. Only the axes flagged dirty change
                // the target.
                _fromPos = CashTrans.localPosition.ToVector2();
                if (p.DirtyX)
                {
                    _toPos.x = p.X;
                }
                if (p.DirtyY)
                {
                    _toPos.y = p.Y;
                }

                // Stores the distance as _speed. A move shorter than epsilon zeroes it and clears
                // the position flags on CurrentDiff, which is the same object as p.
                _speed = Vector2.Distance(_fromPos, _toPos);
                if (_speed < WBConstants.EPSILON)
                {
                    _speed = 0;
                    CurrentDiff.DirtyX = CurrentDiff.DirtyY = false;
                }


				_currentState = StatesAnimation.Move;
                // Finds the facing toward the target by rotating with LookAt. It then restores the
                // old rotation so that Update can blend between the two.
                _fromAngle = CashTrans.localRotation;
                CashTrans.LookAt(_toPos.ToVector3());
                _toAngle = CashTrans.localRotation;
                CashTrans.localRotation = _fromAngle;

            }
            else
            {
                _fromPos = _toPos;
                _speed = 0;
            }

            if (p.DirtyCurrentCharge)
            {
                // A charge update turns the creature toward its current target, if the characters
                // manager can resolve that target.
                var targ = CreateScene.Instance.CharactersManager.GetCharacter(p.TargetType, p.TargetId);
                if (targ != null)
                {
                    SeeToTarget(targ.transform);
                }
            }

			if (p.DirtyLifePhase)
			{
				// АГОНИЯ starts the death sequence. Any other phase re-enables the surfaces, and a
				// creature already marked as a corpse has its death cleanup repeated right away.
				if (p.LifePhase == Net.Galreto.Warbots.Model.AborigineLifePhase.АГОНИЯ)
				{
	                Dead();
	            }
	            else
	            {
					foreach (Transform surfsAbo in SurfsAbo)
					{
						surfsAbo.gameObject.SetActive(true);
					}

					if (IsCorpse)
	                {
	                    InvokeDead();
	                }
                }
			}

            if (p.DirtyHealth)
            {
				// Schedules a delayed health update only when the value changes. Duplicate diffs
				// do not queue extra floating numbers.
				if (_needHealth != p.Health)
				{
                	_needHealth = p.Health;
					// Runs 0.2 seconds before the next server interval.
					Invoke("InvokeChangeHealth", CreateScene.TimeInterval - 0.2f);
				}
            }
        }

	    /// <summary>
	    /// Aims at the target using the same LookAt-and-restore step as SetState. A null target
	    /// logs an error and faces the origin. _toPos is unchanged, so the movement target stays
	    /// the same.
	    /// </summary>
	    public void SeeToTarget(Transform target)
	    {
			Vector3 targetPos;
			if (target== null)
			{
				Debug.LogError("target := null");
				targetPos = new Vector3(0,0,0);
			}
			else
			{
				targetPos = target.localPosition;
			}
		    _fromPos = CashTrans.localPosition.ToVector2();
			_startTime = Time.time;
			_fromAngle = CashTrans.localRotation;
			CashTrans.LookAt(targetPos);
			_toAngle = CashTrans.localRotation;
			CashTrans.localRotation = _fromAngle;
	    }

	    private void InvokeChangeHealth()
	    {
			int delta = _needHealth - CurrentHealth;
			if (HUD != null)
			{
				// Shows the change as floating text, red for a loss and green otherwise. For
				// example, going from 80 to 65 health shows -15 in red.
				HUD.Add(delta, delta < 0 ? Color.red:Color.green, 0);
				HUD.SetHealth(_needHealth, MaxHealth);
			}
			CurrentHealth = _needHealth;	
	    }

	    public void Dead()
	    {
		    // The IsCorpse guard makes repeated calls do nothing. Cleanup runs 0.2 seconds after
		    // the next server interval, and the constant effects and sounds are removed at once.
		    if (!IsCorpse)
		    {
                IsCorpse = true;
				Invoke("InvokeDead",CreateScene.TimeInterval+0.2f);
				var prop = AnimationClipModel.GetConstEffectByModel(ModelId);
				if (prop != null)
				{
                    foreach (EffectInformation p in prop)
                    {
                        Transform t = CashTrans;
                        if (!string.IsNullOrEmpty(p.RootName))
                        {
                            t = GameObjectFactory.FindChildLowercase(CashTrans, p.RootName);
                        }
                        if (t == null)
                        {
                            t = CashTrans;
                        }
                        EffectManager.Instance.DelStaticEffect(t.gameObject, p.NameEffect);
                        SoundsManager.Instance.DelSound(t.gameObject, p.NameSound);
                    }
				}
            }
	    }

	    /// <summary>
	    /// Zeroes health and clears the creature's UI: the boss info entry, the HUD, its own marker
	    /// and the map point.
	    /// </summary>
	    private void InvokeDead()
	    {
            
            CurrentHealth = 0;
			if (Danger == Net.Galreto.Warbots.Model.DangerType.BOSS && CreateScene.Instance.AboInfoBlock != null )
            {
                CreateScene.Instance.AboInfoBlock.Hide(AborigineID);
            }
            if (HUDFollow != null )
            {
                NGUITools.Destroy(HUDFollow.gameObject);
            }
	        Marker.SetActive(false);
            CreateScene.Instance.MarkersControl.RemoveAboriginePoint(AborigineID);
	    }

        /// <summary>
        /// Установка начальных значений живому аборигену
        /// </summary>
        /// <param name="startProperty"></param>
        public override void SetStart(CharacterProperty startProperty)
        {
            //Ориентация
            var start = (AborigineStartState)startProperty;
	        // Resets animation and places the creature on its start point without a blend. The
	        // target facing is a fixed yaw of 90 degrees.
	        CurrnetAnimation = AnimationManager.AnimationTypes.None;
	        if (Animations != null)
            {
                Animations.Stop();
            }
            _startTime = Time.time;
            _fromPos = _toPos = new Vector2(start.X, start.Y);
            CashTrans.localPosition = _toPos.ToVector3();
            _fromPos = _toPos;
            _toAngle = new Quaternion
            {
                eulerAngles = new Vector3(0f, 90f, 0f)
            };
			
			// Health and the pending health start equal, so no floating number appears at spawn.
			_needHealth = CurrentHealth = start.Health;
			MaxHealth = start.MaxHealth;

			if (HUD != null )
			{
				HUD.SetHealth(start.Health,MaxHealth);
			}
            gameObject.SetActive(true);
			CurrentLifePhase = start.LifePhase;
			// A creature that starts in ТРУП or АГОНИЯ is a corpse from the start, and its UI is
			// cleared immediately without the death delay.
			if (CurrentLifePhase == Net.Galreto.Warbots.Model.AborigineLifePhase.ТРУП || CurrentLifePhase == Net.Galreto.Warbots.Model.AborigineLifePhase.АГОНИЯ)
			{
				IsCorpse = true;
				InvokeDead();
				
			}

			if (CurrentLifePhase != Net.Galreto.Warbots.Model.AborigineLifePhase.ТРУП)
			{
				foreach (Transform surfsAbo in SurfsAbo)
				{
					surfsAbo.gameObject.SetActive(true);
				}
			}
			// Keeps the pass string for UpdateColor, which tints the HUD by it.
			AborigenPass = startProperty.Pass;
        }

		public void UpdateColor()
		{
			if (HUD != null)
			{
				HUD.SetColorForPass(AborigenPass);
			}
		}

		///<summary>
		///Установка состояния существера, при успешном удалиении трупа
		///</summary>
		public void RemoveCorpse()
		{
			// Update picks up this flag and sinks the body, then destroys it.
			_removeCorpse = true;
		}

		private void OnClick()
		{
		}


		public void SetVisible(bool visible)
		{
			// Corpses are always treated as visible.
			if (IsCorpse) visible = true;
			if (_visibleByBots != visible)
			{
				if (visible)
				{
					// Showing adds the map point at once, unless a HUD already exists.
					if (!IsCorpse && HUDFollow == null)
					{
						CreateScene.Instance.MarkersControl.AddAboriginePoint(50,CashTrans, AborigineID, Danger);	
					}
					_visibleByBots = visible;
				}
				else
				{
					// Hiding waits three seconds. A visible request in the meantime cancels it,
					// because SlowMakeUnVisible checks _wantVisibleByBots.
					Invoke("SlowMakeUnVisible", 3f);
				}

			}
			_wantVisibleByBots = visible;
		}

		private void SlowMakeUnVisible()
		{
			if (!_wantVisibleByBots)
			{
				CreateScene.Instance.MarkersControl.RemoveAboriginePoint(AborigineID);
				_visibleByBots = false;
			}
		}

		public bool GetVisible()
		{
			return _visibleByBots;
		}

		public void SetActiveMarker(bool active)
		{
			if (Marker != null )
			{
				Marker.SetActive(active);
			}
		}

        public float ViewBossRange = 150;
		private void MakeVisible()
		{
			// Only a live boss is checked, and nothing is shown while the battle UI is hidden.
			if (Danger == Net.Galreto.Warbots.Model.DangerType.BOSS && !IsCorpse)
			{
				if (CreateScene.Instance.BattleGuiController.IsHideUI)
				{
					return;	
				}
				// Shows the boss info block when a one-unit box at the boss position lies inside
				// the game camera's view frustum.
				Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(GameCamera);


				if (GeometryUtility.TestPlanesAABB(frustumPlanes, new Bounds(CashTrans.position, Vector3.one)))
				{
					if (CreateScene.Instance != null && CreateScene.Instance.AboInfoBlock != null)
					{
						CreateScene.Instance.AboInfoBlock.Show(AborigineID);
					}
				}
			}

			// Compares squared distances to avoid a square root. With a range of 150 the limit is
			// 22500. A boss beyond that range, or with no game camera, has its info block hidden,
			// and this applies to corpses too.
			if ((GameCamera != null && (transform.position - GameCamera.transform.position).sqrMagnitude <= ViewBossRange*ViewBossRange))
			{
                
			}
            else if (Danger == Net.Galreto.Warbots.Model.DangerType.BOSS)
			{
				if (CreateScene.Instance != null && CreateScene.Instance.AboInfoBlock != null)
				{
					CreateScene.Instance.AboInfoBlock.Hide(AborigineID);
				}
			}
        }
	}
