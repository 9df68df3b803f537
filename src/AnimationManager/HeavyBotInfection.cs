/*
 * Heavy bot variant that requests the static destroyable copy named HeavyBotInfection instead of
 * HeavyBot, and otherwise reuses the HeavyBot death sequence.
 */
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using NewEffectManager;
using NewSoundManager;
using UnityEngine;

namespace AnimationManager
{
    public class HeavyBotInfection : HeavyBot
    {
        public new void Awake()
        {
            // Set before the request because this name is what the factory receives.
            NameStaticBot = "HeavyBotInfection";
            GameObjectFactory.GetStaticDestroyObject(NameStaticBot, OnCompleted);
        }

        private void OnCompleted(GameObject gameObject)
        {
            StaticBot = gameObject;
            StaticBot.transform.parent = gameObject.transform.parent;
            StaticBot.SetActive(false);
        }
    }
}
