/*
 * Scales the backing sprite to the given size, then moves the given object under BaseObject at the
 * local origin with unit scale, leaving its rotation as the caller set it.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class OneModelController : MonoBehaviour
    {
        public GameObject BaseObject;
        public UISprite BaseSprite;

        public void Init(GameObject prefab, Vector3 size)
        {
            BaseSprite.transform.localScale = size;
            Transform t = prefab.transform;
            t.parent = BaseObject.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
    }
}
