// Stand-in for the Unity engine: Transform (hierarchy with local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and a child list on each transform but stores only local position,
    /// rotation and scale. Every world value is computed on read by walking up the parent chain,
    /// and the world setters convert back into the parent's space. Reparenting goes through the
    /// parent setter, which detaches, attaches and then rewrites the local values so the world pose
    /// stays the same. If that changes whether the object is active in the hierarchy, the setter
    /// passes the change on to Engine.PropagateActive, but only while Engine.Suspended is zero.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 localEulerAngles
        {
            get { return lr.eulerAngles; }
            set { lr = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException in this stub,
            // while Unity throws a UnityException saying the child is out of bounds.
            return children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (!child.go.destroyed && child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = lr * Vector3.Scale(ls, p) + lp;
            return parentT == null ? r : parentT.TransformPoint(r);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null)
            {
                p = parentT.InverseTransformPoint(p);
            }
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 eulerAngles)
        {
            lr = lr * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            lr = lr * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1E-10f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null);
            }
        }

        // Keeps the world position, rotation and scale, as the parent setter does in Unity.
        void SetParent(Transform value)
        {
            if (ReferenceEquals(value, parentT))
            {
                return;
            }
            if (value != null && value.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            Detach();
            if (value != null)
            {
                Attach(value);
            }
            position = wp;
            rotation = wr;
            if (parentT != null)
            {
                Vector3 ps = parentT.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            else
            {
                ls = ws;
            }
            bool now = go.activeInHierarchy;
            if (was != now && Engine.Suspended == 0)
            {
                Engine.PropagateActive(go, now);
            }
        }

        internal void Attach(Transform parent)
        {
            parentT = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT = null;
            }
        }
    }
}
