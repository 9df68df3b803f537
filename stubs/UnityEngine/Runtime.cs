// Stand-in for the Unity engine: Time, Screen, Input, Physics, Debug, Application, Resources, WWW, Ping, SystemInfo.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float levelLoadTime;

        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity, where deltaTime is the measured duration of the last frame, here it is a
        /// fixed 0.02 seconds times timeScale, so frame timing never depends on the machine.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void NextFrame()
        {
            frameCount++;
            // time grows by the fixed deltaTime once per stepped frame, not by wall-clock time as
            // in Unity; realtimeSinceStartup is the only clock-based value.
            time += deltaTime;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Unity reports the device's dpi; this stub always gives 160.
        /// </summary>
        public static float dpi { get { return 160f; } }

        public static Resolution currentResolution
        {
            // refreshRate is always 60 here, whatever the display, while width and height only
            // change through SetResolution.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The device has no keys or mouse buttons here; the console acts on objects directly, and its click is
    // also a touch that the frame run next sees.
    public static class Input
    {
        static readonly Touch[] none = new Touch[0];
        static Touch[] tapped = none;
        static int tapFrame = -1;

        public static int touchCount { get { return touches.Length; } }
        public static Touch[] touches { get { return Time.frameCount == tapFrame ? tapped : none; } }
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Unlike Unity, which reads the device, every key, mouse-button and axis query below
        /// always reports nothing pressed and zero.
        /// </summary>
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }

        // A console click: one finger coming down at position in the next frame.
        internal static void Tap(Vector2 position)
        {
            tapped = new[] { new Touch { position = position, tapCount = 1, phase = TouchPhase.Began } };
            tapFrame = Time.frameCount + 1;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Every Raycast overload always returns false with a default hit, unlike Unity, which
        /// tests the ray against scene colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        /// <summary>
        /// RaycastAll always returns an empty array here, unlike Unity, which returns every
        /// collider hit.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            return new RaycastHit[0];
        }
    }

    public static class Debug
    {
        [ThreadStatic]
        static bool inCallback;

        /// <summary>
        /// Unity gives true only in development builds; this stub always gives true.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored by every overload that takes one.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        /// <summary>
        /// The DrawLine, DrawRay and Break calls have empty bodies and do nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }

        static string Trim(string trace)
        {
            var sb = new StringBuilder();
            foreach (string line in trace.Split('\n'))
            {
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_"))
                {
                    sb.Append(sb.Length > 0 ? "\n" : "").Append(line.TrimEnd('\r'));
                }
            }
            return sb.ToString();
        }

        // Log: the text; warnings, errors and exceptions get a "Warning: ", "Error: ", "Exception: " prefix.
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message is Exception e ? e.GetType().FullName + ": " + e.Message : message.ToString();
            string stack = message is Exception ex ? Trim(ex.ToString()) : "";
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error || type == LogType.Assert ? "Error: " : type == LogType.Exception ? "Exception: " : "";
            UnityPlayer.Print(prefix + (type == LogType.Exception ? stack : text));
            Application.LogCallback callback = Application.logCallback;
            if (callback != null && !inCallback && UnityPlayer.OnMainThread)
            {
                inCallback = true;
                try
                {
                    callback(text, stack, type);
                }
                catch (Exception)
                {
                }
                finally
                {
                    inCallback = false;
                }
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;
        static string dataFolder;

        /// <summary>
        /// Unity reports the platform it actually runs on and the system's language; these give
        /// fixed values (Android, English, not the editor, never loading a level).
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get { return false; } }
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return Scenes.LoadedName; } }
        public static int loadedLevel { get { return Scenes.LoadedIndex; } }
        public static int levelCount { get { return Scenes.Table.Count; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string temporaryCachePath { get { return Path.GetTempPath().TrimEnd('/', '\\'); } }

        // A folder of this machine's user data (so a test isolates it with HOME or XDG_DATA_HOME).
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    string name = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "player";
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-player", name);
                    Directory.CreateDirectory(folder);
                    dataFolder = folder;
                }
                return dataFolder;
            }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void LoadLevel(string name) { Scenes.Load(name, false); }
        public static void LoadLevel(int index) { Scenes.Load(Scenes.NameOf(index), false); }
        public static void LoadLevelAdditive(string name) { Scenes.Load(name, true); }
        public static void LoadLevelAdditive(int index) { Scenes.Load(Scenes.NameOf(index), true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Scenes.Load(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Scenes.Load(name, true); }

        public static void OpenURL(string url)
        {
            // Unity opens the URL in the system browser or handler; here it is only written to the
            // log.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            UnityPlayer.RequestQuit();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone { get { return done; } }
        /// <summary>
        /// Unity reports partial progress while an operation runs; here progress jumps from 0
        /// straight to 1 when done is set.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Assets are the files under <program folder>/Resources/; the kind of asset follows the extension.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir) || file.Length == 0)
            {
                return null;
            }
            foreach (string candidate in Directory.GetFiles(dir))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(candidate), file, StringComparison.OrdinalIgnoreCase))
                {
                    Object asset = Asset(candidate);
                    if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            string dir = Path.Combine(Root, path.Replace('\\', '/'));
            if (Directory.Exists(dir))
            {
                var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                {
                    Object asset = Asset(f);
                    if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                    {
                        found.Add(asset);
                    }
                }
            }
            else
            {
                Object one = Load(path, systemTypeInstance);
                if (one != null)
                {
                    found.Add(one);
                }
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // Unity loads in the background and completes later; here the asset is loaded
            // synchronously and the request is already done when returned.
            return new ResourceRequest { asset = Load(path), done = true };
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest { asset = Load(path, type), done = true };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity, nothing is unloaded; an already finished operation is returned.
            return new AsyncOperation { done = true };
        }

        static Object Asset(string file)
        {
            lock (loaded)
            {
                if (loaded.TryGetValue(file, out Object asset) && asset)
                {
                    return asset;
                }
                string name = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".txt":
                    case ".xml":
                    case ".bytes":
                    case ".json":
                    case ".csv":
                    case ".html":
                    case ".htm":
                        byte[] bytes = File.ReadAllBytes(file);
                        asset = new TextAsset(bytes);
                        break;
                    case ".png":
                    case ".jpg":
                    case ".jpeg":
                    case ".tga":
                    case ".psd":
                        asset = Texture2D.FromFile(file);
                        break;
                    case ".prefab":
                        // A prefab's plainest form: the paths of the children it has, one a line (an empty file has none).
                        var prefab = new GameObject(name, true) { isPlaceholder = true };
                        foreach (string line in File.ReadAllLines(file))
                        {
                            Transform parent = prefab.transform;
                            foreach (string part in line.Trim().Split('/', StringSplitOptions.RemoveEmptyEntries))
                            {
                                Transform child = parent.Find(part);
                                if (child == null)
                                {
                                    child = new GameObject(part, true) { isPlaceholder = true }.transform;
                                    child.Attach(parent);
                                }
                                parent = child;
                            }
                        }
                        asset = prefab;
                        break;
                    case ".wav":
                    case ".ogg":
                    case ".mp3":
                        // The audio file's contents are not read; every sound file gives an empty
                        // AudioClip.
                        asset = new AudioClip();
                        break;
                    case ".mat":
                        // A .mat file's contents are not read either; it gives a Material with a
                        // null shader.
                        asset = new Material((Shader)null);
                        break;
                    default:
                        // A file with any other extension is not an asset here and yields null.
                        return null;
                }
                asset.name = name;
                loaded[file] = asset;
                return asset;
            }
        }
    }

    // A real HTTP GET in the background (file:// reads the file); with no network, error is set.
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool done;
        string failure;
        byte[] data;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data ?? new byte[0] : new byte[0]; } }
        public int size { get { return bytes.Length; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = await http.GetAsync(url))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.GetBaseException().Message;
            }
            finally
            {
                done = true;
            }
        }

        /// <summary>
        /// Unity's Dispose aborts the request and frees it; this one does nothing, and the fetch
        /// runs on to its end.
        /// </summary>
        public void Dispose()
        {
        }
    }

    // An ICMP echo to the address; time is -1 when no answer came.
    public sealed class Ping
    {
        volatile bool done;

        public Ping(string address)
        {
            ip = address;
            time = -1;
            Task.Run(async () =>
            {
                try
                {
                    using (var p = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = await p.SendPingAsync(address, 2000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                        {
                            time = (int)reply.RoundtripTime;
                        }
                    }
                }
                catch (Exception)
                {
                }
                done = true;
            });
        }

        public string ip { get; private set; }
        public int time { get; private set; }
        public bool isDone { get { return done; } }

        /// <summary>
        /// Unity's DestroyPing releases the ping; here it does nothing.
        /// </summary>
        public void DestroyPing()
        {
        }
    }

    public static class SystemInfo
    {
        static string deviceId;

        // Made once per user data folder and kept there, as a device keeps its identifier.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    string file = Path.Combine(Application.persistentDataPath, "device-id");
                    if (File.Exists(file))
                    {
                        deviceId = File.ReadAllText(file).Trim();
                    }
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        deviceId = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, deviceId);
                    }
                }
                return deviceId;
            }
        }

        /// <summary>
        /// A fixed text instead of the real device model that Unity reports.
        /// </summary>
        public static string deviceModel { get { return "stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message)
            : base(message)
        {
        }
    }
}
