/*
 * Drives a heavy bot's death sequence on top of the shared aborigine animation logic. On Awake it
 * asks GameObjectFactory for a static destroyable copy named by NameStaticBot and keeps it hidden
 * in StaticBot once delivered. While the controller is in the АГОНИЯ phase, the live bot is hidden
 * and the static copy is placed at its position and rotation and shown, with an explosion effect
 * and sound. On the first ТРУП call the copy is passed to SetImpulsToDestroy, and the live bot is
 * shrunk, hidden and moved far away.
 */
using UnityEngine;
using Net.Galreto.Warbots.Mission;
using System.Collections.Generic;
using NewEffectManager;
using NewSoundManager;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;

namespace AnimationManager
{
    public class HeavyBot : CommonAborigine
    {
        /// <summary>
        /// Set on the first ТРУП pass so that the teardown runs only once, even though
        /// PlayAnimation keeps being called.
        /// </summary>
        private bool BotIsDeath;
        protected GameObject StaticBot;
        public string NameStaticBot = "HeavyBot";

        public void Awake()
        {
            GameObjectFactory.GetStaticDestroyObject(NameStaticBot, OnCompleted);
        }

        private void OnCompleted(GameObject gameObject)
        {
            StaticBot = gameObject;
            StaticBot.transform.parent = gameObject.transform.parent;
            StaticBot.SetActive(false);
        }

        public override AnimationTypes PlayAnimation(AborigineControl ctrl, List<Net.Galreto.Warbots.Mission.Shoots> shoots, AborigineDiffProperty diff)
        {
            AnimationTypes anim = base.CaclcAnimation(ctrl, shoots, diff);

            if (ctrl.CurrentLifePhase == AborigineLifePhase.АГОНИЯ)
            {
                Vector3 Position = ctrl.transform.position;
                Quaternion Rotation = ctrl.transform.localRotation;
                StaticBot.transform.position = Position;
                StaticBot.transform.localRotation = Rotation;

                StaticBot.SetActive(true);

                ctrl.SetVisible(false);
                ctrl.gameObject.SetActive(false);

                var effect = EffectManager.Instance.AddEffectFromPosition(ctrl.gameObject, "shiss_egg_explosion_2");
                SoundsManager.Instance.AddSound(effect, "SOUND_33");
            }

            if (ctrl.CurrentLifePhase == AborigineLifePhase.ТРУП && !BotIsDeath)
            {
                if (StaticBot != null)
                {
                    GameObjectFactory.SetImpulsToDestroy(StaticBot);
                }
                ctrl.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
                BotIsDeath = true;
                ctrl.SetVisible(false);
                ctrl.gameObject.SetActive(false);
                ctrl.transform.position = new Vector3(4000000, 0, 0);
            }

            base.PlayAnimation(ctrl, shoots, diff);

            return anim;
        }
    }
}
