// Stand-in for the Unity engine: the object lifecycle (messages, activation, destruction, Invoke, coroutines, frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simulated Unity frame loop. GameObject and MonoBehaviour hand activation,
    /// destruction, Invoke and coroutine requests to it, and each RunFrame call replays them in a
    /// fixed order: Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, queued destroys
    /// and then scene loads. Message methods are found by reflection and cached per type and name.
    /// An exception thrown by one is logged, so the loop carries on. While Suspended is above zero,
    /// objects being built or switched on receive no Awake or OnEnable until a later ActivateTree
    /// call.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static int Suspended;

        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Name;
            public float At;
            public float Repeat;
            public bool Cancelled;
        }

        internal static bool CanAutoAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
        }

        // Messages: instance methods of any visibility, found by name along the base types, cached per type.
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = (type, name);
            lock (methods)
            {
                if (!methods.TryGetValue(key, out MethodInfo[] found))
                {
                    var list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            {
                                list.Add(m);
                            }
                        }
                    }
                    found = list.ToArray();
                    methods[key] = found;
                }
                return found;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    none = none ?? m;
                }
                else if (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    one = one ?? m;
                }
            }
            return arg != null ? one ?? none : none ?? one;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, arg);
            if (m == null)
            {
                return;
            }
            object result = Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            if (result is IEnumerator routine && !mb.destroyed)
            {
                StartCoroutine(mb, routine);
            }
        }

        // Activation: Awake once, then OnEnable while enabled and active in the hierarchy.
        internal static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || mb.go == null || mb.go.isAsset)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
            if (stopCoroutines)
            {
                StopCoroutines(mb);
            }
        }

        internal static void PropagateActive(GameObject go, bool now)
        {
            if (Suspended > 0)
            {
                return;
            }
            if (now)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.go);
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Deactivate(mb, true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DeactivateTree(child.go);
            }
        }

        // Destruction: at the end of the frame (or after t seconds of game time).
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.go);
            }
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb, true);
                CancelInvoke(mb, null);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        internal static void ProcessDestroys()
        {
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
            {
                if (timedDestroy[i].Value <= Time.time)
                {
                    pendingDestroy.Add(timedDestroy[i].Key);
                    timedDestroy.RemoveAt(i);
                }
            }
            for (int guard = 0; pendingDestroy.Count > 0 && guard < 100; guard++)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            Live.RemoveAll(g => g.destroyed);
        }

        // Invoke and InvokeRepeating.
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            invokes.Add(new Invocation { Owner = mb, Name = name, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (Invocation inv in invokes)
            {
                if (ReferenceEquals(inv.Owner, mb) && (name == null || inv.Name == name))
                {
                    inv.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return invokes.Exists(i => !i.Cancelled && ReferenceEquals(i.Owner, mb) && i.Name == name);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.Cancelled || inv.Owner.destroyed || inv.At > Time.time)
                {
                    continue;
                }
                if (inv.Repeat > 0f)
                {
                    inv.At += inv.Repeat;
                }
                else
                {
                    inv.Cancelled = true;
                }
                MethodInfo m = FindMethod(inv.Owner.GetType(), inv.Name, null);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Name + " couldn't be called.");
                    inv.Cancelled = true;
                    continue;
                }
                Call(inv.Owner, m, null);
            }
            invokes.RemoveAll(i => i.Cancelled || i.Owner.destroyed);
        }

        // Coroutines: first step at once, then resumed after Update of a later frame (never the one they yielded in) when their wait is over.
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(mb);
            if (routine == null || mb.go == null || !mb.go.activeInHierarchy)
            {
                if (routine != null)
                {
                    Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                }
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            Step(co);
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, mb))
                {
                    co.done = true;
                }
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w)
                {
                    co.resumeTime = Time.time + w.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _:
                    return Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime;
                case AsyncOperation op:
                    return op.isDone;
                case WWW www:
                    return www.isDone;
                case Coroutine other:
                    return other.done;
                // Any other yielded value, null included, resumes after Update of the next frame.
                // So an end-of-frame wait and a fixed-update wait are not told apart here. Unity
                // resumes an end-of-frame wait later in the same frame and a fixed-update wait
                // after the next physics step.
                default:
                    return Time.frameCount >= co.resumeFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed)
                {
                    co.done = true;
                }
                if (!co.done && Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // One frame: Start (once), FixedUpdate, Update, Invokes, coroutines, LateUpdate, destroys, level loads.
        internal static void RunFrame()
        {
            ForEachBehaviour(mb =>
            {
                if (mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            });
            // FixedUpdate is sent exactly once per frame, just before Update. Unity instead runs
            // it zero or more times per frame, according to the fixed timestep.
            ForEachBehaviour(mb => Update(mb, "FixedUpdate"));
            ForEachBehaviour(mb => Update(mb, "Update"));
            RunInvokes();
            RunCoroutines();
            ForEachBehaviour(mb => Update(mb, "LateUpdate"));
            ProcessDestroys();
            Scenes.ProcessPending();
        }

        static void Update(MonoBehaviour mb, string message)
        {
            if (mb.onEnabled && mb.started)
            {
                Send(mb, message);
            }
        }

        internal static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in Live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy)
                    {
                        action(mb);
                    }
                }
            }
        }
    }
}
