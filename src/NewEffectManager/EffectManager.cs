/*
 * Schedules, spawns, moves and removes particle effects tied to scene objects. Each request
 * becomes an _Effect that reads its prefab path, flags and default delay from EffectManagerXML.
 * Entries in mvEffect are pruned, advanced and started by Update once their delay passes.
 * AddStaticEffect entries go to mvStaticEffect, start at once and are pruned only when their
 * source is destroyed. A playing effect either flies from source to target, or sits at the source
 * and may stretch toward the target, and a shielded target is told about each shot through a
 * per-effect Guid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Galreto.Warbots.Information;

namespace NewEffectManager
{
    public class EffectManager : MonoBehaviour
    {
        /// <summary>
        /// Per-effect state: source, optional target, spawned instance and their cached transforms,
        /// last known positions, and the delay counters advanced by the manager's Update.
        /// </summary>
        private class _Effect
        {
            public string Id;
            public long Guid;
            public GameObject Effect;
            public GameObject Go;
            public GameObject Target;
            private string nameParticle;
            public bool IsStatic = false;
            public bool IsMoving = false;
            public bool IsStretch = false;
            public ShieldController ShieldControl = null;

            private Vector3 _LastPositionGo;
            private Vector3 _LastPositionTarget;
            float _StartTime;

            public bool mIsPlaying = false;
            public bool mIsDelete = false;
            public float mCurentTime = 0;
            public float mTimeToBegin = -1;

            /// <summary>
            /// Once set, these flags are never cleared, so the stored last positions stay frozen
            /// for the rest of the effect's life.
            /// </summary>
            public bool LostSelf = false; // perdi o alvo... eu sei onde estava
            public bool LostTarget = false;

            Transform _effectTrans;
            Transform _targetTrans;
            Transform _goTrans;
            Transform _parentEffectTrans;

            public _Effect(string id, GameObject go, GameObject target, float timeToBegin)
            {
                // With a null source the constructor returns at once, leaving every field at its
                // default. Playing later marks such an effect for deletion because Go is null.
                if (go == null)
                {
                    return;
                }
                Id = id;
                // The 128-bit Guid is folded into a long by adding its two 8-byte halves, which
                // wraps on overflow in the default unchecked context. The value identifies this
                // shot in every ShieldController call.
                Guid guid = System.Guid.NewGuid();
                Guid = BitConverter.ToInt64(guid.ToByteArray(), 0) + BitConverter.ToInt64(guid.ToByteArray(), 8);

                if (target != null)
                {
                    WarbotControl wb = target.GetComponent<WarbotControl>();
                    // The shield is captured only if it is up when the effect is created; a shield
                    // raised later is not seen by this effect.
                    if (wb != null && wb.CurrentShield > 0)
                    {
                        ShieldControl = wb.ShieldControl;
                    }
                }

                Net.Galreto.Warbots.Information.InformationEffectXml effectXml = Net.Galreto.Warbots.Information.EffectManagerXML.GetEffect(Id);
                nameParticle = effectXml.path;
                IsStatic = effectXml.IsStatic;
                IsMoving = effectXml.IsMoving;
                IsStretch = effectXml.IsStretch;
                // A negative timeToBegin, the default -1 of the Add methods, means the XML delay
                // is used; zero or a positive value overrides it. For example, an XML TimeToBegin
                // of "0.5" starts the effect about half a second after it is added.
                if (timeToBegin < 0)
                {
                    mTimeToBegin = (float)System.Convert.ToDouble(effectXml.TimeToBegin);
                }
                else
                {
                    mTimeToBegin = timeToBegin;
                }
                
                Go = go;
                Target = target;
                if (Target != null)
                {
                    _targetTrans = Target.transform;
                }
                _goTrans = Go.transform;

                mIsPlaying = false;
                mIsDelete = false;

                if (Go)
                {
                    _LastPositionGo = _goTrans.position;
                }
                else
                {
                    _LastPositionGo = new Vector3(0f, 0f, 0f);
                }
                if (target)
                {
                    _LastPositionTarget = _targetTrans.position;
                }
                else
                {
                    // A missing target leaves the origin as its position, which Update treats as
                    // no target when orienting.
                    _LastPositionTarget = new Vector3(0, 0, 0);
                }
            }

            public void Update()
            {
                // Nothing happens until Playing has spawned the instance. An instance destroyed
                // from elsewhere marks the effect for deletion.
                if (mIsDelete || !mIsPlaying)
                {
                    return;
                }
                if (Effect == null)
                {
                    mIsDelete = true;
                    return;
                }
                // IsStatic effects are marked for deletion once their source is gone or inactive
                // in the hierarchy, but the rest of this frame still runs.
                if (IsStatic)
                {
                    if (Go == null || !Go.activeInHierarchy)
                    {
                        mIsDelete = true;
                    }
                }
                // The source is checked with activeSelf and the target with activeInHierarchy.
                // Either check failing sets its Lost flag and freezes its last position.
                if (Go != null && Go.activeSelf && !LostSelf)
                {
                    _LastPositionGo = _goTrans.position;
                }
                else
                {
                    LostSelf = true;
                }
                if (Target != null && Target.activeInHierarchy && !LostTarget)
                {
                    _LastPositionTarget = _targetTrans.position;
                }
                else
                {
                    LostTarget = true;
                }
                
                // The aim point is 1.5 units above the target's last position.
                Vector3 controller = Vector3.up * 1.5f;
                if (IsMoving)
                {
                    // Lerp's parameter is the time since spawn, clamped by Unity to the range 0 to
                    // 1, so a moving effect reaches the aim point after one second whatever the
                    // distance. For example, 0.25 s after spawn it is a quarter of the way there.
                    _effectTrans.position = Vector3.Lerp(_LastPositionGo, _LastPositionTarget + controller, Time.time - _StartTime);

                    //fix: flechas com direção correta quando instanciadas no código
                    _effectTrans.LookAt(_LastPositionTarget + controller, _parentEffectTrans.rotation * Vector3.up);
                    // The shield decides whether the projectile at its current position is
                    // stopped; if so the effect is deleted on the next prune.
                    if (ShieldControl != null && ShieldControl.Shoot(_effectTrans.position, ShieldControl.transform.position, Guid))
                    {
                        mIsDelete = true;
                    }
                    return;
                }
                else if( !IsMoving)
                {
                    _effectTrans.position = _LastPositionGo;
                    // A target position of exactly the origin counts as no target, so the effect
                    // keeps its current rotation.
                    if (_LastPositionTarget != Vector3.zero)
                    {
                        _effectTrans.LookAt(_LastPositionTarget + controller, Vector3.up);
                    }

                    // The local z scale becomes the distance from the source to the aim point;
                    // with the shield's radius subtracted when a shield was captured. For example,
                    // a source at the origin and a target at (0,0,4) give about 4.27, the distance
                    // to (0,1.5,4).
                    if (IsStretch)
                    {
                        if (ShieldControl != null)
                        {
                            ShieldControl.UpdateShoot(_effectTrans.position, _LastPositionTarget, Guid);
                            _effectTrans.localScale = new Vector3(_effectTrans.localScale.x, _effectTrans.localScale.y, Vector3.Distance(_LastPositionGo, _LastPositionTarget + controller) - ShieldControl.Radius);
                        }
                        else
                        {
                            _effectTrans.localScale = new Vector3(_effectTrans.localScale.x, _effectTrans.localScale.y, Vector3.Distance(_LastPositionGo, _LastPositionTarget + controller));
                        }
                    }
                }  
            }
            /// <summary>
            /// Loads the prefab by path from Resources and spawns it at the source. IsStatic
            /// effects are parented to the source with a zeroed local transform, and all others go
            /// under EffectRoot.CashTransform. It records _StartTime for the flight and opens a
            /// shield shot for stretching beams, which Delete later closes with EndShoot.
            /// </summary>
            public void Playing()
            {
                // mIsPlaying is set before the null check so the manager stops counting the delay
                // even when the effect is discarded.
                mIsPlaying = true;
                if (Go == null)
                {
                    mIsDelete = true;
                    return;
                }

                Effect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(nameParticle), _goTrans.position, Quaternion.identity);

                _effectTrans = Effect.transform;
                if (IsStatic)
                {
                    _effectTrans.parent = Go.transform;
                    _effectTrans.localEulerAngles = Vector3.zero;
                    _effectTrans.localPosition = Vector3.zero;
                }
                else
                {
                    _effectTrans.parent = EffectRoot.CashTransform; 
                }
                
                _parentEffectTrans = _effectTrans.parent.transform;

                if (Target != null)
                {
                    _effectTrans.LookAt(Target.transform.position, Vector3.up);
                }
                _StartTime = Time.time;
                
                if (!IsMoving && ShieldControl != null && IsStretch)
                {
                    ShieldControl.StartShoot(_effectTrans.position, _LastPositionTarget, Guid);
                }
            }

            /// <summary>
            /// Same steps as Playing, but it instantiates the supplied object instead of loading
            /// one by path.
            /// </summary>
            private void OnCompleted(UnityEngine.Object o)
            {
                mIsPlaying = true;
                if (Go == null)
                {
                    mIsDelete = true;
                    return;
                }
                Effect = (GameObject)UnityEngine.Object.Instantiate(o, _goTrans.position, Quaternion.identity);

                _effectTrans = Effect.transform;
                if (IsStatic)
                {
                    _effectTrans.parent = Go.transform;
                    _effectTrans.localEulerAngles = Vector3.zero;
                    _effectTrans.localPosition = Vector3.zero;
                }
                else
                {
                    _effectTrans.parent = EffectRoot.CashTransform;
                }

                _parentEffectTrans = _effectTrans.parent.transform;

                if (Target != null)
                {
                    _effectTrans.LookAt(Target.transform.position, Vector3.up);
                }
                _StartTime = Time.time;
                
                if (!IsMoving && ShieldControl != null && IsStretch)
                {
                    ShieldControl.StartShoot(_effectTrans.position, _LastPositionTarget, Guid);
                }
            }
        }
        #region públicos
        private List<_Effect> mvEffect;
        private List<_Effect> mvStaticEffect;
        public static EffectManager Instance;
        #endregion

        #region Mono Behavior
        // Use this for initialization
        void Start()
        {
            // Only the first manager to start becomes Instance; any later one still runs its own
            // lists.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // The lists are created lazily both here and in the Add methods, since an Add call may
            // come before the first Update.
            if (mvEffect == null)
            {
                mvEffect = new List<_Effect>();
            }
            if (mvStaticEffect == null)
            {
                mvStaticEffect = new List<_Effect>();
            }
            // Pruning comes before the loop, so effects marked in an earlier frame are destroyed
            // and their shield shots ended here. An effect marked during this loop survives until
            // the next frame.
            mvEffect.RemoveAll(Delete);
            mvStaticEffect.RemoveAll(DeleteStatic);
            foreach (_Effect item in mvEffect)
            {
                // The delay accumulates deltaTime. With mTimeToBegin 0.5 at 60 fps, Playing runs
                // near the 30th frame, and item.Update first positions the effect on the frame
                // after.
                item.Update();

                if (!item.mIsPlaying)
                {
                    item.mCurentTime += Time.deltaTime;
                    if (item.mTimeToBegin <= item.mCurentTime)
                    {
                        item.Playing();
                    }
                }
            }
        }

        #endregion Mono Behavior

        #region privados in
        /// <summary>
        /// deleta
        /// </summary>
        bool Delete(_Effect effect)
        {
            // Returning true lets RemoveAll drop the entry; before that the shield is told that
            // the shot with this Guid has ended.
            if (effect.mIsDelete)
            {
                if (effect.ShieldControl != null)
                {
                    effect.ShieldControl.EndShoot(effect.Guid);
                }
                DestroyEffect(effect.Effect);
                return true;
            }
            return false;
        }
        bool DeleteStatic(_Effect effect)
        {
            // Static entries are removed only when the source object has been destroyed, not when
            // it is merely inactive.
            if (effect.Go == null)
            {
                DestroyEffect(effect.Effect);
                return true;
            }
            return false;
        }
        #endregion

        #region publicos operacao
        /// <summary>
        /// Removes every queued or playing entry with this source and id at once.
        /// </summary>
        public void DelEffect(GameObject go, string id)
        {
            mvEffect.RemoveAll((e) =>
            {
                if (e.Go == go && e.Id == id)
                {
                    DestroyEffect(e.Effect);
                    return true;
                }
                return false;
            });
        }
        public void DelStaticEffect(GameObject go, string id)
        {
            mvStaticEffect.RemoveAll((e) =>
            {
                if (e.Go == go && e.Id == id)
                {
                    DestroyEffect(e.Effect);
                    return true;
                }
                return false;
            });
        }
        /// <summary>
        /// Only mvEffect is searched, so effects added with AddStaticEffect are not found.
        /// </summary>
        public bool ExistsEffect(GameObject go, string id)
        {
            List<_Effect> effects = mvEffect.FindAll((e) =>
            {
                if (e.Go == go && e.Id == id)
                {
                    return true;
                }
                return false;
            });
            if(effects.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The effect waits in mvEffect until its delay passes. A null go gives an empty effect
        /// that is discarded when it first starts.
        /// </summary>
        public void AddEffect(GameObject go, string id, float timeToBegin = -1, GameObject target = null)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (mvEffect == null)
            {
                mvEffect = new List<_Effect>();
            }
            _Effect newEffect = new _Effect(id, go, target, timeToBegin);
            mvEffect.Add(newEffect);
        }
        public GameObject AddEffectFromPosition(GameObject go, string id, float timeToBegin = -1)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (mvEffect == null)
            {
                mvEffect = new List<_Effect>();
            }
            // A placeholder object, with its local position set to the source's world position,
            // becomes the effect's source, so the effect does not follow the real object. The
            // placeholder is destroyed after 30 seconds and is returned to the caller.
            GameObject effectPosition = new GameObject();
            if( CreateScene.Instance != null)
            {
                effectPosition.transform.parent = CreateScene.Instance.EffectRoot;
            }
            effectPosition.name = "RootEffectFromPosition_" + id;
            effectPosition.transform.localScale = Vector3.one;
            effectPosition.transform.localPosition = go.transform.position;
            GameObject.Destroy(effectPosition, 30f);
            _Effect newEffect = new _Effect(id, effectPosition, null, timeToBegin);
            mvEffect.Add(newEffect);
            return effectPosition;
        }
        /// <summary>
        /// Playing is called right here, so timeToBegin does not delay the start. Entries in
        /// mvStaticEffect are not updated per frame, so they neither fly nor stretch.
        /// </summary>
        public void AddStaticEffect(GameObject go, string id, float timeToBegin = -1)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (mvStaticEffect == null)
            {
                mvStaticEffect = new List<_Effect>();
            }
            _Effect newEffect = new _Effect(id, go, null, timeToBegin);
            mvStaticEffect.Add(newEffect);
            newEffect.Playing();
        }
        #endregion
        /// <summary>
        /// Effects with a legacy particleEmitter are only told to stop emitting and stay in the
        /// scene; any other effect object is destroyed.
        /// </summary>
        void DestroyEffect(GameObject effect)
        {
            if(effect != null)
            {
                if(effect.particleEmitter != null)
                {
                    effect.particleEmitter.emit = false;
                }
                else
                {
                    UnityEngine.Object.Destroy(effect);
                }
            }
        }
    }
}
