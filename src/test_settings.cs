/*
 * Adds the animation manager and effect manager components to this object at start, so a scene
 * using it has both.
 */
using UnityEngine;
using AnimationManager;
using NewEffectManager;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;

public class test_settings : MonoBehaviour
{
    void Start()
    {
        gameObject.AddComponent<AnimationManager.AnimationManager>();
        gameObject.AddComponent<EffectManager>();
    }

    void Update()
    {
    }
}
