/*
 * Keeps this object's BoxCollider sized to the widget bounds of ColliderTarget, padded by AddX and
 * AddY on each side, with the collider's center z forced to CZ. Reset caches the transforms and
 * the collider, and RefreshSize uses those cached references. Update refreshes only when the
 * accumulated time reaches one second; because deltaTime starts at 1000 and each refresh removes
 * just 1, it refreshes every frame for roughly the first thousand frames and then about once a
 * second.
 */
using UnityEngine;

public class WBUISizeCollider : MonoBehaviour
{
        public GameObject ColliderTarget;
        public float AddX;
        public float AddY;
        public float CZ;

        private Transform _trans;
        private Transform _collTrans;
        private BoxCollider _boxCollider;

        private float deltaTime = 1000f;

        public void Start()
        {
                Update();
        }

        public void Reset()
        {
                _trans = transform;
                if (ColliderTarget != null)
                        _collTrans = ColliderTarget.transform;
                _boxCollider = GetComponent<BoxCollider>();
        }

        public void Update()
        {
                if (_boxCollider == null)
                        Reset();

                deltaTime += Time.deltaTime;
                if (deltaTime < 1f)
                        return;

                // Subtracting 1 instead of zeroing carries the leftover time into the next
                // interval.
                deltaTime -= 1f;
                RefreshSize();
        }

        public void RefreshSize()
        {
                if (_boxCollider == null)
                        Reset();

                if (ColliderTarget != null && _boxCollider != null)
                {
                        var b = NGUIMath.CalculateRelativeWidgetBounds(_trans, _collTrans);
                        _boxCollider.isTrigger = true;
                        // The z of the center is overwritten with CZ right after, so the small
                        // backward shift only keeps the x and y of the bounds' center.
                        var newCenter = b.center + 0.25f * Vector3.back;
                        newCenter.z = CZ;
                        _boxCollider.center = newCenter;
                        // Padding is applied to both sides: a width of 100 with AddX 5 gives 110.
                        // The z size is 0, so the collider is flat.
                        _boxCollider.size = new Vector3(b.size.x + 2f * AddX, b.size.y + 2f * AddY, 0f);
                }
                else
                {
                        // With no target or no collider, the cached references are reloaded so a
                        // later call can pick up a newly assigned target.
                        Reset();
                }
        }
}
