// Stand-in for the Unity engine: levels read from Scenes.txt, level loading and placeholders for editor content.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds levels from a text table: ReadTable parses each `Name: Class(Field=Value) ...` line
    /// into a Level held in Table, and Load or LoadFirst resolve a name (checking every script type
    /// through the cached FindType) before loading. Load only queues a request, and ProcessPending
    /// later runs the queued loads in order and marks each returned operation done. LoadNow clears
    /// the previous level's root objects on a non-additive load and gives each script its own new
    /// object. It then sets values from the table in a fixed order: plain fields, placeholder
    /// filling, dotted paths, then `@` references. These steps share the static LevelRoots,
    /// LoadedName, LoadedIndex and LoadedSince state.
    /// </summary>
    internal static class Scenes
    {
        internal sealed class Script
        {
            public string ClassName;
            public readonly List<KeyValuePair<string, string>> Values = new List<KeyValuePair<string, string>>();
        }

        internal sealed class Level
        {
            public string Name;
            public int Index;
            public readonly List<Script> Scripts = new List<Script>();
        }

        sealed class Request
        {
            public Level Level;
            public bool Additive;
            public AsyncOperation Operation;
        }

        internal static readonly List<Level> Table = new List<Level>();
        internal static string LoadedName = "";
        internal static int LoadedIndex = -1;
        // Levels loaded since the last non-additive load (that one included), for the console's `wait LEVEL`.
        internal static readonly HashSet<string> LoadedSince = new HashSet<string>();
        static readonly List<Request> pending = new List<Request>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // One line per level: `Name: Full.Class.Name(Field=Value, Field2="a, b") Other.Class`; `#` starts a comment line.
        internal static void ReadTable(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Scenes table not found: " + path);
                return;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.Length == 0 || line.StartsWith("#") || colon <= 0)
                {
                    continue;
                }
                var level = new Level { Name = line.Substring(0, colon).Trim(), Index = Table.Count };
                string rest = line.Substring(colon + 1);
                int i = 0;
                while (i < rest.Length)
                {
                    while (i < rest.Length && char.IsWhiteSpace(rest[i]))
                    {
                        i++;
                    }
                    int start = i;
                    while (i < rest.Length && !char.IsWhiteSpace(rest[i]) && rest[i] != '(')
                    {
                        i++;
                    }
                    if (i == start)
                    {
                        break;
                    }
                    var script = new Script { ClassName = rest.Substring(start, i - start) };
                    level.Scripts.Add(script);
                    if (i < rest.Length && rest[i] == '(')
                    {
                        i = ReadValues(rest, i + 1, script.Values);
                    }
                }
                Table.Add(level);
            }
        }

        static int ReadValues(string s, int i, List<KeyValuePair<string, string>> values)
        {
            while (i < s.Length && s[i] != ')')
            {
                int eq = s.IndexOf('=', i);
                if (eq < 0)
                {
                    return s.Length;
                }
                string key = s.Substring(i, eq - i).Trim(' ', ',');
                i = eq + 1;
                while (i < s.Length && s[i] == ' ')
                {
                    i++;
                }
                string value;
                if (i < s.Length && s[i] == '"')
                {
                    int end = s.IndexOf('"', i + 1);
                    end = end < 0 ? s.Length : end;
                    value = s.Substring(i + 1, end - i - 1);
                    i = Math.Min(s.Length, end + 1);
                    while (i < s.Length && s[i] != ',' && s[i] != ')')
                    {
                        i++;
                    }
                }
                else
                {
                    int start = i;
                    while (i < s.Length && s[i] != ',' && s[i] != ')')
                    {
                        i++;
                    }
                    value = s.Substring(start, i - start).Trim();
                }
                values.Add(new KeyValuePair<string, string>(key, value));
                if (i < s.Length && s[i] == ',')
                {
                    i++;
                }
            }
            return i + 1;
        }

        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out Type found))
                {
                    return found;
                }
                Assembly entry = Assembly.GetEntryAssembly();
                found = entry?.GetType(name);
                if (found == null)
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        found = a.GetType(name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found == null && entry != null)
                {
                    foreach (Type t in entry.GetTypes())
                    {
                        if (t.Name == name)
                        {
                            found = t;
                            break;
                        }
                    }
                }
                if (found != null && !typeof(Component).IsAssignableFrom(found))
                {
                    found = null;
                }
                types[name] = found;
                return found;
            }
        }

        static Level Resolve(string name)
        {
            Level level = Table.Find(l => l.Name == name);
            if (level != null)
            {
                foreach (Script s in level.Scripts)
                {
                    if (FindType(s.ClassName) == null)
                    {
                        Debug.LogWarning("Scenes.txt: level '" + name + "' names script '" + s.ClassName + "', which is not in the program.");
                        level = null;
                        break;
                    }
                }
            }
            if (level == null)
            {
                // The text copies Unity's error for a level missing from the build settings, but
                // here it is also logged when the level exists and one of its scripts names a type
                // that cannot be found, a case with no counterpart in Unity.
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            }
            return level;
        }

        internal static AsyncOperation Load(string name, bool additive)
        {
            var op = new AsyncOperation();
            Level level = Resolve(name);
            if (level == null)
            {
                op.done = true;
                return op;
            }
            pending.Add(new Request { Level = level, Additive = additive, Operation = op });
            return op;
        }

        internal static string NameOf(int index)
        {
            return index >= 0 && index < Table.Count ? Table[index].Name : index.ToString(CultureInfo.InvariantCulture);
        }

        internal static bool LoadFirst(string name)
        {
            Level level = name == null && Table.Count == 0 ? null : Resolve(name ?? Table[0].Name);
            if (level == null)
            {
                if (Table.Count == 0)
                {
                    Debug.LogError("Scenes.txt names no level.");
                }
                return false;
            }
            LoadNow(level, false, false);
            return true;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                Request r = pending[0];
                pending.RemoveAt(0);
                LoadNow(r.Level, r.Additive, true);
                r.Operation.done = true;
            }
        }

        static void LoadNow(Level level, bool additive, bool notify)
        {
            if (!additive)
            {
                foreach (GameObject go in Engine.Live.ToArray())
                {
                    if (!go.destroyed && go.transform.parentT == null && !go.keepOnLoad)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                Engine.Live.RemoveAll(g => g.destroyed);
                LoadedName = level.Name;
                LoadedIndex = level.Index;
                LoadedSince.Clear();
                Time.levelLoadTime = Time.time;
            }
            LoadedSince.Add(level.Name);
            var roots = LevelRoots = new List<GameObject>();
            Engine.Suspended++;
            try
            {
                foreach (Script s in level.Scripts)
                {
                    Type type = FindType(s.ClassName);
                    var go = new GameObject(type.Name) { isPlaceholder = true };
                    roots.Add(go);
                    try
                    {
                        Component c = go.AddComponent(type);
                        foreach (var pair in s.Values)
                        {
                            if (pair.Key.IndexOf('.') < 0 && !pair.Value.StartsWith("@"))
                            {
                                SetValue(c, pair.Key, pair.Value);
                            }
                        }
                        Fill(c, 1, s.Values.ConvertAll(v => v.Key));
                        foreach (var pair in s.Values)
                        {
                            if (pair.Key.IndexOf('.') >= 0 && !pair.Value.StartsWith("@"))
                            {
                                SetPath(c, pair.Key, pair.Value);
                            }
                        }
                        foreach (var pair in s.Values)
                        {
                            if (pair.Value.StartsWith("@"))
                            {
                                SetReference(c, pair.Key, pair.Value.Substring(1));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    }
                }
            }
            finally
            {
                Engine.Suspended--;
            }
            UnityPlayer.Print("Loaded level '" + level.Name + "'" + (additive ? " (additive)" : ""));
            foreach (GameObject go in roots)
            {
                Engine.ActivateTree(go);
            }
            if (!additive && notify)
            {
                Engine.ForEachBehaviour(mb => Engine.Send(mb, "OnLevelWasLoaded", level.Index));
            }
        }

        // `Field.Component.Field=Value`: an inspector value inside a placeholder. Each step is a field of the
        // object reached so far, or a component of that object (a placeholder adds it).
        static void SetPath(Component root, string path, string text)
        {
            string[] steps = path.Split('.');
            object target = Walk(root, steps, steps.Length - 1);
            if (target == null)
            {
                Debug.LogWarning("Scenes.txt: " + root.GetType().FullName + " has no '" + path + "'.");
                return;
            }
            // `Field.Path=null`: the field was left unassigned in the editor, so the placeholder it got goes.
            FieldInfo f = text == "null" ? target.GetType().GetField(steps[steps.Length - 1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy) : null;
            GameObject old = f != null ? f.GetValue(target) as GameObject ?? (f.GetValue(target) as Component)?.gameObject : null;
            SetValue(target, steps[steps.Length - 1], text);
            if ((Object)old != null && old.isPlaceholder && old.name == f.Name)
            {
                Object.DestroyImmediate(old);
            }
        }

        static object Walk(object target, string[] steps, int count)
        {
            for (int i = 0; i < count && target != null; i++)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                FieldInfo f = target.GetType().GetField(steps[i], flags);
                GameObject go = target as GameObject ?? (target as Component)?.gameObject;
                Type type = f == null ? FindType(steps[i]) : null;
                // Else a property, e.g. `Prefab.gameObject.isPlaceholder=false` for a prefab with just its own components.
                PropertyInfo p = f == null && type == null ? target.GetType().GetProperty(steps[i], BindingFlags.Instance | BindingFlags.Public) : null;
                target = f != null ? f.GetValue(target) : type != null && go != null ? go.GetComponent(type) : p != null ? p.GetValue(target) : Child(go, steps[i]);
            }
            return target;
        }

        // Else a child object of that name, as placed in the editor under a placeholder (made there when missing), e.g.
        // `TaskTable.Attack.WBUICheckboxTask.DangerType=BOSS` for a table's entry.
        static GameObject Child(GameObject go, string name)
        {
            Transform t = go?.transform.Find(name);
            if (t == null && go != null && go.isPlaceholder)
            {
                var child = new GameObject(name) { isPlaceholder = true };
                child.transform.Attach(go.transform);
                return child;
            }
            return t?.gameObject;
        }

        static List<GameObject> LevelRoots;

        // `Field.Path=@Other.Path`: a reference made in the editor, to the object or component that the other path
        // reaches from the level's script (an empty path: the script itself), or from an earlier script's object of the
        // level (`Transform.parent=@/HangarNewController` for a script placed inside another's object). The placeholder
        // the field held goes.
        static void SetReference(Component root, string path, string source)
        {
            string[] steps = path.Split('.');
            object target = Walk(root, steps, steps.Length - 1);
            if (source.StartsWith("/"))
            {
                string[] from = source.Substring(1).Split('.');
                GameObject other = LevelRoots.Find(g => g.name == from[0]);
                source = string.Join(".", from, 1, from.Length - 1);
                root = other != null ? other.GetComponents<MonoBehaviour>()[0] : null;
                if (root == null)
                {
                    Debug.LogWarning("Scenes.txt: no script '" + from[0] + "' before '" + path + "'.");
                    return;
                }
            }
            object value = source.Length == 0 ? root : Walk(root, source.Split('.'), source.Split('.').Length);
            FieldInfo f = target?.GetType().GetField(steps[steps.Length - 1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            // Else a writable property, e.g. `Button.Transform.parent=@Window` for an object placed inside another.
            PropertyInfo p = f == null ? target?.GetType().GetProperty(steps[steps.Length - 1], BindingFlags.Instance | BindingFlags.Public) : null;
            if ((f == null && (p == null || !p.CanWrite)) || value == null)
            {
                Debug.LogWarning("Scenes.txt: " + root.GetType().FullName + " has no '" + path + "' or '" + source + "'.");
                return;
            }
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            if (p != null)
            {
                p.SetValue(target, p.PropertyType == typeof(GameObject) ? go : p.PropertyType == typeof(Transform) ? go.transform
                    : p.PropertyType.IsInstanceOfType(value) ? value : go.GetComponent(p.PropertyType));
                return;
            }
            // A list field (`List=@A, List=@B`) gets the references added in order, as the editor's list.
            if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = f.FieldType.GetGenericArguments()[0];
                var list = (System.Collections.IList)(f.GetValue(target) ?? Activator.CreateInstance(f.FieldType));
                list.Add(et == typeof(GameObject) ? go : et.IsInstanceOfType(value) ? value : go.GetComponent(et));
                f.SetValue(target, list);
                return;
            }
            value = f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(Transform) ? go.transform
                : f.FieldType.IsInstanceOfType(value) ? value : go.GetComponent(f.FieldType);
            GameObject old = f.GetValue(target) as GameObject ?? (f.GetValue(target) as Component)?.gameObject;
            f.SetValue(target, value);
            if ((Object)old != null && old.isPlaceholder && old != go && old.name == f.Name)
            {
                Object.DestroyImmediate(old);
            }
        }

        static void SetValue(object target, string name, string text)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                // `Field=N` on an array of objects or components: N placeholders named Field0.., as an editor-made list.
                if (f != null && f.FieldType.IsArray && target is Component owner && int.TryParse(text, out int n)
                    && (f.FieldType.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType.GetElementType())))
                {
                    Type et = f.FieldType.GetElementType();
                    Array items = Array.CreateInstance(et, n);
                    for (int k = 0; k < n; k++)
                    {
                        var child = new GameObject(f.Name + k) { isPlaceholder = true };
                        child.transform.Attach(owner.transform);
                        object item = et == typeof(GameObject) ? child : et == typeof(Transform) ? child.transform : (object)child.AddComponent(et);
                        if (item is MonoBehaviour added)
                        {
                            Fill(added, 2);
                        }
                        items.SetValue(item, k);
                    }
                    f.SetValue(target, items);
                    return;
                }
                if (f != null)
                {
                    f.SetValue(target, Convert(text, f.FieldType));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(text, p.PropertyType));
                    return;
                }
            }
            Debug.LogWarning("Scenes.txt: " + target.GetType().FullName + " has no field or property '" + name + "'.");
        }

        static object Convert(string text, Type type)
        {
            if (text == "null" && !type.IsValueType)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return text;
            }
            // A position as "x y z", e.g. `Panel.TopLeft.Transform.localPosition="0 0 0"`.
            if (type == typeof(Vector3))
            {
                string[] xyz = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(bool))
            {
                return text == "1" || bool.Parse(text);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        // Serialized fields of type GameObject or a concrete component type that are still null get a child
        // object named after the field (carrying that component), a few levels deep. Arrays and lists stay empty.
        // Fields given a value in Scenes.txt (`null` included) get no placeholder.
        internal static void Fill(Component c, int depth, ICollection<string> given = null)
        {
            // In Unity a serialized reference field with nothing assigned in the inspector stays
            // null. The placeholder child objects created here for such fields have no counterpart
            // there.
            if (depth > 7 || !(c is MonoBehaviour))
            {
                return;
            }
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // The engine's serializer never leaves a serialized array or list null.
                    if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && !f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && f.GetValue(c) == null && (given == null || !given.Contains(f.Name)))
                    {
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                        continue;
                    }
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || f.IsDefined(typeof(HideInInspector), true) || (ft != typeof(GameObject) && ft != typeof(Transform) && !Engine.CanAutoAdd(ft))
                        || (Object)(f.GetValue(c) as Object) != null || (given != null && given.Contains(f.Name)))
                    {
                        continue;
                    }
                    var child = new GameObject(f.Name) { isPlaceholder = true };
                    child.transform.Attach(c.transform);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, child);
                    }
                    else if (ft == typeof(Transform))
                    {
                        f.SetValue(c, child.transform);
                    }
                    else
                    {
                        Component added = child.AddComponent(ft);
                        f.SetValue(c, added);
                        Fill(added, depth + 1);
                    }
                }
            }
        }
    }
}
