/*
 * Queues animation requests per model and, each frame, advances their timers and plays each one
 * once its start delay has passed, attaching the clip's configured effects and sounds.
 * AddAnimation creates a pending _Animation entry. Update runs every frame on this component and
 * adds Time.deltaTime to each entry, then calls Play once mCurentTime reaches mTimeToBegin. Play
 * flags the entry for deletion, so the next Update removes it. PlayClipModel and SetDeathState
 * skip the queue: they remove the static effects of the clip currently playing, which
 * GetCurrentPlayingAnimationClip finds, add the new clip's effects and cross-fade to it.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Serialization;
using UnityEngine;

namespace AnimationManager
{
	public class AnimationManager : MonoBehaviour
	{ 
	
		/// <summary>
		/// Pending entries. The list is created lazily in Update or AddAnimation, so it is null
		/// until one of them runs.
		/// </summary>
		private List<_Animation> _animations;
		/// <summary>
		/// Set by the first manager's Start, and later managers leave it unchanged. Callers such as
		/// CommonAborigine.LaunchAnimation read it, so it is null until that Start has run.
		/// </summary>
		public static AnimationManager Instance;

		private void Start()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		private void Update()
		{
			if (_animations == null)
			{
				_animations = new List<_Animation>();
			}

			// Removal happens before the loop, so an entry that played last frame is dropped here
			// and never plays a second time.
			_animations.RemoveAll(anim => anim.mIsDelete == true);

			foreach (var _Animation in _animations)
			{
                // For example, an entry with timeToBegin 0.5 at 60 fps (deltaTime about 0.0167)
                // plays on about the 30th frame. An entry with timeToBegin 0 plays on the first
                // Update after it is added.
                _Animation.mCurentTime += Time.deltaTime;
			    if (_Animation.mTimeToBegin <= _Animation.mCurentTime) {
			        _Animation.Play();
			    }
			}
		}

		/// <summary>
		/// prevClip is the clip the caller treats as current; Play compares it with clip to choose
		/// between restart and skip, and uses it to find the static effects to remove. speed sets
		/// playback rate and divides effect delays. timeToBegin is seconds of accumulated frame
		/// time before Play. target receives hit effects.
		/// </summary>
		public void AddAnimation(string model, Animation anim, string clip, string prevClip, float speed = 1f, float timeToBegin = 0f, GameObject target = null)
		{
			// Empty clip names and "none" queue nothing; CommonAborigine sends "none" when it
			// calculates AnimationTypes.None.
			if (string.IsNullOrEmpty(clip) || clip == "none") {
				return;
			}

			if (_animations == null)
			{
				_animations = new List<_Animation>();
			}

			_Animation animation = new _Animation(speed, model, clip, prevClip, anim, timeToBegin, target);
			_animations.Add(animation);
		}

		/// <summary>
		/// Plays the clip at once without queueing. Effect delays are used as given, without
		/// dividing by a speed, and there is no hit or target handling.
		/// </summary>
		public void PlayClipModel(GameObject go, string model, string clip)
		{

            string curr = GetCurrentPlayingAnimationClip(go.animation);

            if (!string.IsNullOrEmpty(curr))
            {
                AnimationInformation prevClip = AnimationClipModel.GetInformationByModel(model, curr);

                if (prevClip != null)
                {
                    foreach (var effect in prevClip.Effects)
                    {
                        if (!string.IsNullOrEmpty(effect.NameEffect))
                        {
                            // Only effects flagged IsStatic by EffectManagerXML are removed,
                            // together with the sound named on the same entry.
                            if (EffectManagerXML.GetEffect(effect.NameEffect).IsStatic)
                            {
                                NewEffectManager.EffectManager.Instance.DelEffect(go, effect.NameEffect);
                                NewSoundManager.SoundsManager.Instance.DelSound(go, effect.NameSound);
                            }
                        }
                    }
                }
            }
	

            AnimationInformation clipInfo = AnimationClipModel.GetInformationByModel(model, clip);

            if (clipInfo != null)
            {
                foreach (var effect in clipInfo.Effects)
                {
                    NewEffectManager.EffectManager.Instance.AddEffect(go, effect.NameEffect, effect.DelayEffect, null);
                    NewSoundManager.SoundsManager.Instance.AddSound(go, effect.NameSound, effect.DelayEffect, 1f);
                }
            }

		    // Effects and sounds have already been added even when the Animation component has no
		    // state of this name and no cross-fade happens.
		    if (go.animation[clip] != null) go.animation.CrossFade(clip);

		}

        /// <summary>
        /// Runs the same sequence as PlayClipModel: it clears the current clip's static effects,
        /// adds the new clip's effects and sounds, and cross-fades only if the state exists.
        /// </summary>
        public void SetDeathState(GameObject go, string model, string clip)
        {
            string curr = GetCurrentPlayingAnimationClip(go.animation);
            if (!string.IsNullOrEmpty(curr))
            {
                AnimationInformation prevClip = AnimationClipModel.GetInformationByModel(model, curr);
                if (prevClip != null)
                {
                    foreach (var effect in prevClip.Effects)
                    {
                        if (!string.IsNullOrEmpty(effect.NameEffect))
                        {
                            if (EffectManagerXML.GetEffect(effect.NameEffect).IsStatic)
                            {
                                NewEffectManager.EffectManager.Instance.DelEffect(go, effect.NameEffect);
                                NewSoundManager.SoundsManager.Instance.DelSound(go, effect.NameSound);
                            }
                        }
                    }
                }
            }


            AnimationInformation clipInfo = AnimationClipModel.GetInformationByModel(model, clip);

            if (clipInfo != null)
            {
                foreach (var effect in clipInfo.Effects)
                {
                    NewEffectManager.EffectManager.Instance.AddEffect(go, effect.NameEffect, effect.DelayEffect, null);
                    NewSoundManager.SoundsManager.Instance.AddSound(go, effect.NameSound, effect.DelayEffect, 1f);
                }
            }


            if (go.animation[clip] != null)
                go.animation.CrossFade(clip);
        }

		/// <summary>
		/// One queued request. It tracks its own elapsed time and plays at most once, because Play
		/// sets mIsDelete before doing anything else.
		/// </summary>
		private class _Animation
		{

		    private AnimationInformation _xml;

			private float _speed;

			private string _model;
			private string _clip;
			private string _prevClip;
			private Animation _animation;
			public bool mIsDelete;

			private bool _isFire;
			private GameObject _target;

			/// <summary>
			/// Seconds since the entry was queued, advanced by Update.
			/// </summary>
			public float mCurentTime;
			public float mTimeToBegin = -1;

			public _Animation(float speed, string model, string clip, string prevclip, Animation animation, float timeToBegin, GameObject target = null)
			{
				_speed = speed;
				_model = model;
				_clip = clip;
				_prevClip = prevclip;
				_animation = animation;
				_target = target;
				mTimeToBegin = timeToBegin;
			}

			public void Play()
			{
				// The flag is set first, so the entry is still removed on the next frame when Play
				// returns early.
				mIsDelete = true;

				if (_animation == null)
				{
					return;
				}

				// Null when the model has no information for the previous clip's name.
				AnimationInformation prevClip = AnimationClipModel.GetInformationByModel(_model, _prevClip);

				// When the same clip is requested again and Restart is set, all clips on the
				// component are stopped and the clip replays from the start. Without Restart, the
				// running clip is left alone and no effects are spawned. With no information for
				// that clip, the request falls through and replays normally.
				if (_clip == _prevClip && prevClip != null)
				{
				    if (prevClip.Restart)
				    {
				        _animation.Stop();
				    }
				    else
				    {
				        return;
				    }
				}

				// The previous clip's static effects are cleared only when that clip does not have
				// Restart set.
				if (prevClip != null && !prevClip.Restart)
				{
				    foreach (var effect in prevClip.Effects)
				    {
				        if (!string.IsNullOrEmpty(effect.NameEffect))
				        {
				            if (EffectManagerXML.GetEffect(effect.NameEffect).IsStatic)
				            {
				                NewEffectManager.EffectManager.Instance.DelEffect(_animation.gameObject, effect.NameEffect);
				                NewSoundManager.SoundsManager.Instance.DelSound(_animation.gameObject, effect.NameSound);
				            }
				        }
				    }
				}

				AnimationInformation clipInfo = AnimationClipModel.GetInformationByModel(_model, _clip);
                if (clipInfo != null)
                {
                    // When the component has no state with the clip information's name, nothing is
                    // spawned or played.
                    if (_animation[clipInfo.Name] == null)
                    {
                        return;
                    }

                    foreach (var effect in clipInfo.Effects)
                    {
                        // Hit effects go on the target and are dropped when no target was queued.
                        if (effect.IsHit)
                        {
                            if (_target != null)
                            {
                                // Effect delays are scaled by playback speed. For example, a
                                // delay of 1 at speed 2 gives 0.5.
                                NewEffectManager.EffectManager.Instance.AddEffect(_target, effect.NameEffect, effect.DelayEffect/_speed, null);
                                NewSoundManager.SoundsManager.Instance.AddSound(_target, effect.NameSound, effect.DelayEffect/_speed, 1f);
                            }
                        }
                        else
                        {
                            Transform tr = _animation.transform;
                            // Non-hit effects attach to the child named by RootName when one is
                            // found, and otherwise to the animated object.
                            if (!string.IsNullOrEmpty(effect.RootName))
                            {
                                tr = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(_animation.transform, effect.RootName);
                            }
                            if (tr == null)
                            {
                                tr = _animation.transform;
                            }

                            // A missing effect manager is only logged, and the AddEffect call
                            // below still runs.
                            if (NewEffectManager.EffectManager.Instance == null)
                            {
                                Net.Galreto.Warbots.Logger.Log.Error("EFFECT MANAGER = NULL");
                            }

                            NewEffectManager.EffectManager.Instance.AddEffect(tr.gameObject, effect.NameEffect, effect.DelayEffect/_speed, _target);
                            // The sound is skipped when there is no sound manager instance.
                            if (NewSoundManager.SoundsManager.Instance != null)
                            {
                                NewSoundManager.SoundsManager.Instance.AddSound(tr.gameObject, effect.NameSound, effect.DelayEffect/_speed, 1f);
                            }
                        }
                    }

                    // Clip names containing "corpse" (AnimationTypes.Corpse lowercased) cross-fade
                    // over 0.01 s, almost a cut. Other clips use the default fade length.
                    if (clipInfo.Name.Contains(AnimationTypes.Corpse.ToString().ToLower()))
                    {
                        _animation.CrossFade(clipInfo.Name, 0.01f);
                    }
                    else
                    {
                        _animation.CrossFade(clipInfo.Name);
                    }
                    // Speed is applied after the cross-fade starts; a speed of 3 plays the clip
                    // three times as fast.
                    _animation[clipInfo.Name].speed = _speed;
                }
			}
		}

		/// <summary>
		/// Returns the name of the enabled state with the greatest weight, or an empty string when
		/// none is enabled. The strict comparison keeps the first state on ties, and starting at -1
		/// lets an enabled state with weight 0 still win.
		/// </summary>
		public static string GetCurrentPlayingAnimationClip(Animation goAnim)
		{
			float bestWeight = -1f;
			string bestName = string.Empty;

		    foreach (AnimationState state in goAnim)
		    {
		        if (state.enabled && state.weight > bestWeight)
		        {
		            bestWeight = state.weight;
		            bestName = state.name;
		        }
		    }
            return bestName;
		}
	}
}
