/*
 * Chooses an aborigine's animation from its life phase, movement and shots, then queues it on
 * AnimationManager. PlayAnimation calls CaclcAnimation, which also fills Targets with the objects
 * this aborigine shot at. It then calls LaunchAnimations, which reads Targets to queue one attack
 * per target, staggered in time. The chosen type is then stored in ctrl.CurrnetAnimation, and
 * later launches pass it as the previous clip, so CaclcAnimation has to run before
 * LaunchAnimations in the same cycle.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace AnimationManager
{
	public class CommonAborigine : BaseAborigineAnimation
	{
		/// <summary>
		/// Turns on the debug logs in CaclcAnimation and LaunchAnimations.
		/// </summary>
		public bool dbg = false;
        /// <summary>
        /// Filled by CaclcAnimation and read by LaunchAnimations; cleared at the start of each
        /// calculation.
        /// </summary>
        protected List<GameObject> Targets = new List<GameObject>();

		public override AnimationTypes PlayAnimation()
		{
			// Only the overload that takes a control, shots and a diff is supported.
			throw new System.NotSupportedException();
		}

		public override AnimationTypes PlayAnimation(AborigineControl ctrl, List<Shoots> shoots, AborigineDiffProperty diff)
		{
			AnimationTypes action = CaclcAnimation(ctrl, shoots, diff);
			LaunchAnimations(ctrl, action);
            return action;
		}

		protected override AnimationTypes CaclcAnimation(AborigineControl ctrl, List<Shoots> shoots, AborigineDiffProperty diff)
		{
			AnimationTypes result = AnimationTypes.Idle;
            float attackCount = 1;
            Targets.Clear();
            if (dbg)
            {
                if (ctrl != null)
                {
                    Net.Galreto.Warbots.Logger.Log.Debug("CHECK DEATH IsCorpse=" + ctrl.IsCorpse + " CurrentHealth=" + ctrl.CurrentHealth);
                }
                else
                {
                    Net.Galreto.Warbots.Logger.Log.Debug("CHECK DEATH ctrl == NULL");
                }
            }
	
			// A finished birth returns None. PlayAnimation still launches it, but the clip name
			// "none" is ignored by AddAnimation.
			if (ctrl != null && ctrl.CurrentLifePhase == AborigineLifePhase.РОДЫ_ЗАВЕРШЕННЫЕ) {
				return AnimationTypes.None;
			}

            if (ctrl != null && (ctrl.CurrentLifePhase == AborigineLifePhase.ТРУП))
            {
                // In the ТРУП phase the type stays Death while Death was the last launched type;
                // otherwise it is Corpse.
                if (ctrl.CurrnetAnimation == AnimationTypes.Death)
                {
                    result = AnimationTypes.Death;
                }
                else
                {
                    result = AnimationTypes.Corpse;
                }
            }
            else if (ctrl != null && ctrl.CurrentLifePhase == AborigineLifePhase.АГОНИЯ)
            {
                result = AnimationTypes.Death;

                // On entering the АГОНИЯ phase, the model's constant effects and sounds are
                // removed, each from the child named by RootName or from the root when that child
                // is missing.
                List<EffectInformation> listStatic =  AnimationClipModel.GetConstEffectByModel(ctrl.ModelId);
                if (listStatic != null)
                {
                    foreach (var effect in listStatic)
                    {
                        Transform tr = ctrl.transform;
                        
                        if (!string.IsNullOrEmpty(effect.RootName))
                        {
                            tr = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(ctrl.transform, effect.RootName);
                        }
                        
                        if (tr == null)
                        {
                            tr = ctrl.transform;
                        }
                        NewEffectManager.EffectManager.Instance.DelStaticEffect(tr.gameObject, effect.NameEffect);
                        NewSoundManager.SoundsManager.Instance.DelSound(tr.gameObject, effect.NameSound);
                    }
                }
            }
            else if (ctrl != null && ctrl.CurrentLifePhase == AborigineLifePhase.РОДЫ)
            {
                result = AnimationTypes.Appear;
            }
            else
            {
                // Otherwise the result is Idle, or Move when X or Y changed. An attack below
                // overrides Move.
                if (diff != null)
                {
                    if (diff.DirtyX || diff.DirtyY)
                    {
                        result = AnimationTypes.Move;
                    }
                }

                if (shoots != null)
                {
                    // Counts shots fired by this aborigine and, as a side effect, adds each
                    // resolved target to Targets. Shots whose target cannot be found do not count.
                    // Two shots at the same target add it twice and queue two attacks.
                    attackCount = shoots.FindAll(shoot =>
                    {
                        if (ctrl != null && shoot.IdShooter == ctrl.AborigineID &&
                            shoot.TypeShooter == DynamicObjectType.ABORIGINE)

                        {
                            BaseControl target =
                                CreateScene.Instance.CharactersManager.GetCharacter(shoot.TypeTarget,
                                    shoot.IdTarget);
                            if (target != null)
                            {
                                Targets.Add(target.gameObject);
                            }
                            else
                            {
                                return false;
                            }
                            return true;
                        }
                        return false;
                    }).Count;

                    if (attackCount > 0)
                    {
                        result = AnimationTypes.Base_attack;
                    }
                    else
                    {
                        attackCount = 1;
                    }
                }
            }

            return result;
		}

		protected override void LaunchAnimations(AborigineControl ctrl, AnimationTypes action)
		{
			if (dbg)
			{
				Net.Galreto.Warbots.Logger.Log.Debug("CLIP MUST PLAY=" + action.ToString().ToLower());
            }
            // The target count sets both playback speed and stagger. For example, 3 targets give
            // speed 3 and start delays of 0, 1/3 and 2/3 seconds.
            int attackCount = Targets.Count > 0 ? Targets.Count : 1;
            if (ctrl != null)
            {

                if (action == AnimationTypes.Base_attack)
                {
                    int curIdx = 0;
                    foreach (var target in Targets)
                    {
                        if (target != null)
                        {
                            LaunchAnimation(ctrl, action.ToString().ToLower(), attackCount, (1f / attackCount * curIdx), target);
                        }
                        // The index advances even for a null target, so each delay keeps the
                        // target's list position.
                        curIdx ++;
                    }
                } else
                {
                    // After this class's CaclcAnimation, Targets is non-empty only for
                    // Base_attack, so other actions play at speed 1.
                    LaunchAnimation(ctrl, action.ToString().ToLower(), attackCount, 0f, null);
                }

				// Stored after queueing, so the clips just queued used the earlier value as their
				// previous clip.
				ctrl.CurrnetAnimation = action;
			}
		}

		protected override void LaunchAnimation(AborigineControl ctrl, string action, int speed, float timeTobegin, GameObject target)
		{
			// The previous clip name is ctrl.CurrnetAnimation lowercased, and the integer speed
			// becomes the float playback speed.
			AnimationManager.Instance.AddAnimation(ctrl.ModelId, ctrl.Animations, action.ToLower(), ctrl.CurrnetAnimation.ToString().ToLower(), speed, timeTobegin, target);
		}

        /// <summary>
        /// Plays one named clip at speed 1 with no delay and skips the calculation.
        /// ctrl.CurrnetAnimation is not updated.
        /// </summary>
        public override void PlayOneAnimation(AborigineControl ctrl, string action, GameObject target)
		{
            LaunchAnimation(ctrl, action, 1, 0f, target);
		}
	}
}
