/*
 * Extends the common aborigine behaviour with an egg child that has its own Animation component
 * and uses the clip set of model id ModelId + "_add". Each clip launched for the body is also
 * queued for the egg until the transport is dead. When health falls below two thirds and then
 * below one third, named egg mesh parts are destroyed and Hit or Hit2 plays. On Death or Corpse
 * all listed parts are destroyed and _dead ends further launches. PlayOneAnimation hides the parts
 * for the death clip and shows them for any other clip.
 */
using System.Collections.Generic;
using System.Security.Policy;
using Net.Galreto.Warbots.Mission;
using Sfs2X.Entities.Data;
using UnityEngine;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;

namespace AnimationManager
{
    public class ShissTransport : CommonAborigine
    {
        /// <summary>
        /// One-shot flags, so each damage stage destroys parts and plays its hit clip only once.
        /// </summary>
        private bool _isPlayHit1 = false;
        private bool _isPlayHit2 = false;
        /// <summary>
        /// Set once Death or Corpse is chosen. After that PlayAnimation returns the calculated type
        /// without launching anything, and LaunchAnimation stops queueing egg clips.
        /// </summary>
        private bool _dead = false;

        public GameObject Egg;
        public string EggId;

        public override void PlayOneAnimation(AborigineControl ctrl, string action, GameObject target)
        {
            // This lazy lookup starts from this.transform, while the one in PlayAnimation starts
            // from ctrl.transform.
            if (Egg == null)
            {
                EggId = ModelId + "_add";
                Egg = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(this.transform, "egg").gameObject;
            }
            
            // The parts are shown for every clip except "death".
            bool showHidden = action != AnimationTypes.Death.ToString().ToLower();
            
            SetActivePart(ctrl.transform, "egg_mesh10", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh14", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh7", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh11", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh12", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh13", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh15", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh1", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh2", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh3", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh4", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh5", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh6", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh8", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh9", showHidden);
            SetActivePart(ctrl.transform, "egg_mesh16", showHidden);
            
            // Through the overridden LaunchAnimation, the clip is also queued on the egg while the
            // transport is alive.
            LaunchAnimation(ctrl, action, 1, 0f, null);
        }

        public override AnimationTypes PlayAnimation(AborigineControl ctrl, List<Shoots> shoots, AborigineDiffProperty diff)
        {
            AnimationTypes action = AnimationTypes.Idle;
            // The base calculation also fills Targets, which LaunchAnimations uses below.
            action = base.CaclcAnimation(ctrl, shoots, diff);
            if (!_dead)
            {
                if (Egg == null)
                {
                    EggId = ModelId + "_add";
                    Egg = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(ctrl.transform, "egg").gameObject;
                }
                if (diff != null)
                {
                    // For example, MaxHealth 300 and Health 150 give 0.5, below 0.66, so stage one
                    // runs and Hit replaces the calculated type. Because of the else-if, a drop
                    // from 300 straight to 60 (0.2) runs only stage one. Stage two needs a later
                    // health change below 0.33.
                    if (diff.DirtyHealth && !_isPlayHit1 && ((float) diff.Health/(float) ctrl.MaxHealth) < 0.66f)
                    {
                        _isPlayHit1 = true;
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh10");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh14");
                        action = AnimationTypes.Hit;

                    }
                    else if (diff.DirtyHealth && !_isPlayHit2 && ((float)diff.Health / (float)ctrl.MaxHealth) < 0.33f)
                    {
                        // Stage two removes the two stage-one parts again, then five more.
                        _isPlayHit2 = true;
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh10");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh14");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh7");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh11");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh12");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh13");
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh15");
                        action = AnimationTypes.Hit2;
                    }
                }
                LaunchAnimations(ctrl, action);

                // Saved as the egg's previous clip for the next launch. The egg clips just queued
                // used the earlier value, because LaunchAnimations ran first.
                _addCurrentAnimation = action;

                // Death or Corpse removes all sixteen parts that PlayOneAnimation toggles, then
                // marks the transport dead.
                if (action == AnimationTypes.Death || action == AnimationTypes.Corpse)
                {
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh10");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh14");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh7");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh11");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh12");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh13");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh15");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh1");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh2");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh3");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh4");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh5");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh6");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh8");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh9");
                    Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.DestroyByName(ctrl.transform, "egg_mesh16");
                    _dead = true;
                    return action;
                }
                return action;
            }
            return action;
        }

        /// <summary>
        /// A part that a hit has already destroyed is skipped.
        /// </summary>
        private static void SetActivePart(Transform root, string name, bool active)
        {
            Transform part = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(root, name);
            if (part != null)
            {
                part.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// The egg's own previous clip, kept apart from ctrl.CurrnetAnimation; it starts as Idle.
        /// </summary>
        AnimationTypes _addCurrentAnimation = AnimationTypes.Idle;
        protected override void LaunchAnimation(AborigineControl ctrl, string action, int speed, float timeTobegin, GameObject target)
        {
            // The body clip keeps its delay and target. The egg clip takes the same speed but has
            // no delay or target. With 3 staggered attack targets, for example, three egg entries
            // are queued and all start at once.
            base.LaunchAnimation(ctrl, action, speed, timeTobegin, target); 
            if (!_dead)
            {
                AnimationManager.Instance.AddAnimation(EggId, Egg.animation, action.ToLower(), _addCurrentAnimation.ToString().ToLower(),
                    speed, 0f,null);
            }
        }
    }
}
