/*
 * Animates a turret together with its child ground object. On the first PlayAnimation it finds the
 * child named ground and gives it the key ModelId plus "_add". CaclcAnimation records whether the
 * computed action is Appear or Arrive. Each LaunchAnimation then also queues a matching animation
 * on the ground: that action, or idle otherwise, alongside the controller's current animation.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots.GameObjectFactory;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using AnimationManager;
using Net.Galreto.Warbots.Mission;

namespace AnimationManager
{
    public class ShissTurret : CommonAborigine
    {
        public GameObject Ground;
        public string GroundId;
        private AnimationTypes _addAnimation = AnimationTypes.Idle;

        public override AnimationTypes PlayAnimation(AborigineControl ctrl, List<Net.Galreto.Warbots.Mission.Shoots> shoots, AborigineDiffProperty diff)
        {
            // The lookup happens only on the first call. The FindChildLowercase result is
            // dereferenced directly, so the controller must have a child named ground.
            if (Ground == null)
            {
                GroundId = ModelId + "_add";
                Ground = GameObjectFactory.FindChildLowercase(ctrl.transform, "ground").gameObject;
            }
            return base.PlayAnimation(ctrl, shoots, diff);
        }

        protected override AnimationTypes CaclcAnimation(AborigineControl ctrl, List<Net.Galreto.Warbots.Mission.Shoots> shoots, AborigineDiffProperty diff)
        {
            AnimationTypes base_action = base.CaclcAnimation(ctrl, shoots, diff);
            if (base_action == AnimationTypes.Appear || base_action == AnimationTypes.Arrive)
            {
                _addAnimation = base_action;
            }
            else
            {
                _addAnimation = AnimationTypes.Idle;
            }
            return base_action;
        }

        protected override void LaunchAnimations(AborigineControl ctrl, AnimationTypes action)
        {
            base.LaunchAnimations(ctrl, action);

        }

        protected override void LaunchAnimation(AborigineControl ctrl, string action, int speed, float timeTobegin, GameObject target)
        {
            base.LaunchAnimation(ctrl, action, speed, timeTobegin, target);

            // Example: an Arrive action queues "arrive" and the current animation, both
            // lowercased, on the ground's animation, with the same speed and 0 as the last
            // argument.
            AnimationManager.Instance.AddAnimation(GroundId, Ground.animation, _addAnimation.ToString().ToLower(), ctrl.CurrnetAnimation.ToString().ToLower(), speed, 0);
        }

        public override void PlayOneAnimation(AborigineControl ctrl, string action, GameObject target)
        {
            base.PlayOneAnimation(ctrl, action, target);
        }
    }
}
