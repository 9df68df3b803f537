// Stand-in for the Unity engine: GameObject (components, activation, messages by name).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a GameObject's components in a list, with its Transform added first, and asks Engine
    /// to activate, deactivate and message them. Unlike Unity, an object marked isPlaceholder
    /// answers a failed GetComponent, GetComponentInChildren or GetComponentsInChildren lookup by
    /// adding the missing concrete component. It fills that component's fields through Scenes.Fill
    /// while activation is held back, then wakes the whole object.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        readonly Transform trans;

        // Stands for content made in the editor: GetComponent adds a concrete component type it lacks.
        // Copied by Instantiate; set on scene roots, their placeholder children and .prefab assets.
        public bool isPlaceholder;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            objectName = name ?? "";
            isAsset = asset;
            trans = new Transform();
            trans.go = this;
            components.Add(trans);
            if (!asset)
            {
                Engine.Live.Add(this);
            }
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = trans.parentT;
                return active && (p == null ? !isAsset : p.go.activeInHierarchy);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                Engine.PropagateActive(this, now);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Asking for a Transform returns the existing one and logs nothing. Unity does not add
            // a Transform component to an object that already has one.
            if (componentType == typeof(Transform))
            {
                return trans;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && Find(t) == null && Engine.CanAutoAdd(t))
                    {
                        AddComponent(t);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (Engine.Suspended == 0 && activeInHierarchy)
            {
                Engine.Activate(c);
            }
            return c;
        }

        Component Find(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            // Unity's GetComponent never adds anything; here a placeholder turns a miss into a new
            // component. Then, e.g. GetComponent<Light>() on a placeholder without one returns a
            // fresh Light instead of null.
            if (c == null && isPlaceholder && Engine.CanAutoAdd(type))
            {
                // As on a prefab: the added component's own fields get placeholders before it wakes.
                Engine.Suspended++;
                try
                {
                    c = AddComponent(type);
                    Scenes.Fill(c, 1);
                }
                finally
                {
                    Engine.Suspended--;
                }
                if (Engine.Suspended == 0)
                {
                    Engine.ActivateTree(this);
                }
            }
            return c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in GetComponents(typeof(T)))
            {
                list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        // On a placeholder, a search that finds nothing adds the component to the object itself, as GetComponent does.
        public Component GetComponentInChildren(Type type)
        {
            Component c = SearchInChildren(type);
            return c == null && isPlaceholder && activeInHierarchy ? GetComponent(type) : c;
        }

        Component SearchInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component c = Find(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in trans.children.ToArray())
            {
                c = child.go.SearchInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive))
            {
                list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list);
            if (list.Count == 0 && isPlaceholder && (includeInactive || activeInHierarchy) && GetComponent(type) is Component added)
            {
                list.Add(added);
            }
            return list.ToArray();
        }

        void Collect(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents(type));
            foreach (Transform child in trans.children.ToArray())
            {
                child.go.Collect(type, includeInactive, list);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        bool Broadcast(string methodName, object parameter)
        {
            bool received = Deliver(methodName, parameter);
            foreach (Transform child in trans.children.ToArray())
            {
                received |= child.go.Broadcast(methodName, parameter);
            }
            return received;
        }

        bool Deliver(string methodName, object value)
        {
            if (destroyed || !activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, value);
                    if (m != null)
                    {
                        received = true;
                        ParameterInfo[] ps = m.GetParameters();
                        object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                        Engine.Call(mb, m, ps.Length == 0 ? null : new[] { arg });
                    }
                }
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.Live.ToArray())
                {
                    if (!go.destroyed && go.trans.parentT == null && go.name == first)
                    {
                        Transform t = slash < 0 ? go.trans : go.trans.Find(path.Substring(slash + 1));
                        if (t != null && t.go.activeInHierarchy)
                        {
                            return t.go;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.Live.ToArray())
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
