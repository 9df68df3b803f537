// Stand-in for the Unity engine: immediate-mode GUI (compile-only, OnGUI never runs) and the Android Java bridge (no device here).
using System;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>
        /// Always false, so no click is ever reported; Unity returns true on the frame the button
        /// is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Returns selected unchanged; Unity returns the index the user picks.
        /// </summary>
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public string name { get; set; } = "";

        /// <summary>
        /// Makes a blank style that only carries the name; Unity looks the name up in the current
        /// GUISkin.
        /// </summary>
        public static implicit operator GUIStyle(string str)
        {
            return new GUIStyle { name = str };
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public static class GUIUtility
    {
        static int lastId;

        public static int hotControl { get; set; }

        public static int GetControlID(int hint, FocusType focus)
        {
            // Hint and focus are ignored and ids only grow; Unity gives a control the same id on
            // each GUI pass.
            return ++lastId;
        }
    }

    public sealed class Event
    {
        static readonly Event none = new Event();

        /// <summary>
        /// Always one shared Layout event; Unity gives the event being processed.
        /// </summary>
        public static Event current { get { return none; } }
        public Vector2 mousePosition { get; set; }
        public EventType type { get; set; } = EventType.Layout;

        public EventType GetTypeForControl(int controlID)
        {
            return type;
        }
    }

    // No Java runtime here: calls are logged and do nothing; results are empty (a bridge object named after the call,
    // an empty array, or the default).
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        internal string className { get; private set; }

        internal static T Empty<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("null");
            }
            if (typeof(T).IsArray)
            {
                return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0);
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Logged(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Logged(methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(methodName); }

        void Logged(string methodName, object[] args)
        {
            Debug.Log("Java: " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        ReturnType Result<ReturnType>(string methodName)
        {
            return typeof(ReturnType) == typeof(AndroidJavaObject) ? (ReturnType)(object)new AndroidJavaObject(className + "." + methodName + "()") : Empty<ReturnType>();
        }
        public FieldType Get<FieldType>(string fieldName) { return Empty<FieldType>(); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Empty<FieldType>(); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
        {
            return AndroidJavaObject.Empty<ArrayType>();
        }
    }
}
