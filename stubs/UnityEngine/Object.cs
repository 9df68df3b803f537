// Stand-in for the Unity engine: Object (destroyed objects equal null; Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal bool destroyed;
        internal string objectName = "";
        int instanceId = Interlocked.Increment(ref lastId);

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !Dead(exists);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!Dead(obj))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj, float t)
        {
            Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!Dead(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.Live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = Interlocked.Increment(ref lastId);
            return copy;
        }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (Dead(original))
            {
                throw new ArgumentException("The thing you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.objectName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.Suspended++;
            try
            {
                root = CopyTree(source, null, map, pairs);
                root.objectName = source.name + "(Clone)";
                foreach (var pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                if (place)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                Engine.Suspended--;
            }
            Engine.ActivateTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.active = src.active;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.tag = src.tag;
            go.isPlaceholder = src.isPlaceholder;
            Transform st = src.transform, t = go.transform;
            map[src] = go;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t.Attach(parent);
            }
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children.ToArray())
            {
                CopyTree(child.gameObject, t, map, pairs);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            dst.AfterClone();
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference, such as an instance of a nested [Serializable] class, is shared
            // between the original and the clone in this stub, unlike Unity, which gives the clone
            // its own instance.
            return value;
        }
    }
}
