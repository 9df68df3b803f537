// Stand-in for the Unity engine: cameras, renderers, materials, meshes, colliders, animation and audio, as plain holders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Gives the rendering, physics, animation and audio classes plain stored properties with no
    /// engine behind them. Nothing is drawn, simulated or heard. The few computed results
    /// (projections, bounds, raycasts, playing state) are worked out from transforms and Time.time
    /// alone.
    /// </summary>
    public class Camera : Behaviour
    {
        float? fixedAspect;

        /// <summary>
        /// Gives the first enabled camera in FindObjectsOfType order, without checking its tag.
        /// Unity gives the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                return all.Length > 0 ? all[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    if (((Camera)o).enabled)
                    {
                        list.Add((Camera)o);
                    }
                }
                return list.ToArray();
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }

        public float aspect
        {
            get { return fixedAspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
            set { fixedAspect = value; }
        }

        public void ResetAspect()
        {
            fixedAspect = null;
        }

        /// <summary>
        /// Draws nothing here, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render()
        {
        }

        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : Mathf.Abs(z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            return transform.TransformPoint(new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material shared;
        Material[] list;
        bool instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        /// <summary>
        /// Always false here, unlike Unity, where it is true while some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        /// <summary>
        /// A zero-size box at the transform's position, unlike Unity, whose renderer bounds enclose
        /// the drawn geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return shared ?? (shared = new Material((Shader)null)); }
            set
            {
                shared = value;
                list = null;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared != null ? new Material(shared) : new Material((Shader)null);
                    instanced = true;
                    list = null;
                }
                return shared;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return list != null ? (Material[])list.Clone() : new[] { sharedMaterial }; }
            set
            {
                list = value == null ? null : (Material[])value.Clone();
                shared = value != null && value.Length > 0 ? value[0] : null;
            }
        }

        public Material[] materials
        {
            get { return list != null ? (Material[])list.Clone() : new[] { material }; }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh != null)
            {
                mesh.vertices = sharedMesh.vertices;
                mesh.normals = sharedMesh.normals;
                mesh.colors = sharedMesh.colors;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            lock (found)
            {
                // Any name gives a shader, made on the first request and kept per name. Unity
                // returns null for a shader it cannot find.
                if (!found.TryGetValue(name, out Shader s) || !s)
                {
                    s = new Shader { name = name };
                    found[name] = s;
                }
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var pair in source.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string key, T fallback)
        {
            return values.TryGetValue(key, out object v) ? (T)v : fallback;
        }

        public bool HasProperty(string propertyName) { return values.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName + "#offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", Vector2.zero); }
        public void SetTextureScale(string propertyName, Vector2 scale) { values[propertyName + "#scale"] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "#scale", Vector2.one); }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[Math.Max(0, width * height)];
        }

        // The size is read from a PNG header; a blank placeholder file is one pixel.
        internal static Texture2D FromFile(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                int h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                if (w > 0 && h > 0 && (long)w * h <= 16 * 1024 * 1024)
                {
                    return new Texture2D(w, h);
                }
            }
            return new Texture2D(1, 1);
        }

        int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? default(Color) : pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[Math.Max(0, width * height)];
            return true;
        }

        /// <summary>
        /// Does nothing: pixel writes can already be read back at once. In Unity, pixel writes
        /// reach the GPU copy only after Apply.
        /// </summary>
        public void Apply()
        {
        }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color[])pixels.Clone();
            return copy;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public void Release()
        {
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return verts.Length; } }

        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                var b = new Bounds(verts[0], Vector3.zero);
                foreach (Vector3 v in verts)
                {
                    b.Encapsulate(v);
                }
                return b;
            }
        }

        /// <summary>
        /// Bounds are recomputed from the vertices on every read, so this does nothing.
        /// RecalculateNormals below also leaves the normals unchanged, unlike Unity, which derives
        /// them from the triangles.
        /// </summary>
        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }

        public void Clear()
        {
            verts = new Vector3[0];
            normals = new Vector3[0];
            colors = new Color[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy.verts = (Vector3[])verts.Clone();
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;

        public Mesh sharedMesh { get { return shared; } set { shared = value; } }

        public Mesh mesh
        {
            // Reading mesh hands back the shared mesh itself, not a copy, so edits reach every
            // filter that shares it. Unity duplicates an assigned shared mesh on the first read of
            // mesh.
            get { return shared ?? (shared = new Mesh()); }
            set { shared = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // The ray against the collider's bounds (slabs); a flat side (size 0) is hit where the ray crosses it.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            // Every collider, sphere and mesh ones included, is tested as its axis-aligned bounds
            // box, unlike Unity, which tests the real shape. A MeshCollider's bounds are only a
            // point at its position.
            Bounds b = bounds;
            float near = 0f, far = distance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float d = 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        /// <summary>
        /// Velocity changes at once, and no object ever moves or falls, since there is no physics
        /// step; Unity applies forces and gravity during simulation. For example, an Impulse of (0,
        /// 10, 0) on mass 2 adds (0, 5, 0) to velocity immediately.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                default:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
            }
        }
    }

    public class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y)
        {
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(TrackedReference x, TrackedReference y)
        {
            return !ReferenceEquals(x, y);
        }

        public static implicit operator bool(TrackedReference exists)
        {
            return !ReferenceEquals(exists, null);
        }

        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal float playStart = -1f;

        public string name { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public float time { get; set; }
        public float length { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal AnimationState Copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    // Keeps its states; a played state stops after its length unless it loops (states have no clips here).
    public class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            // An unknown name creates and stores a new empty state, unlike Unity, whose indexer
            // gives null for a state it lacks.
            get
            {
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    s = new AnimationState { name = name };
                    states[name] = s;
                }
                return s;
            }
        }

        public bool isPlaying
        {
            get { return current != null && IsPlaying(current.name); }
        }

        public bool IsPlaying(string name)
        {
            if (!states.TryGetValue(name, out AnimationState s) || s.playStart < 0f)
            {
                return false;
            }
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever
                || (Time.time - s.playStart) * Mathf.Abs(s.speed) < s.length;
        }

        public bool Play()
        {
            return current != null && Play(current.name);
        }

        /// <summary>
        /// Succeeds for any name and stops every other state, whatever its layer. Unity returns
        /// false when there is no clip and by default stops only states on the same layer.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (AnimationState s in states.Values)
            {
                s.enabled = false;
                s.playStart = -1f;
            }
            current = this[animation];
            current.enabled = true;
            current.weight = 1f;
            current.time = 0f;
            current.playStart = Time.time;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// fadeLength is ignored and the switch is immediate, unlike Unity, which fades over that
        /// time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.enabled = false;
                s.playStart = -1f;
            }
        }

        public void Stop(string name)
        {
            if (states.TryGetValue(name, out AnimationState s))
            {
                s.enabled = false;
                s.playStart = -1f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states.Values).GetEnumerator();
        }

        internal override void AfterClone()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (var pair in states)
            {
                copy[pair.Key] = pair.Value.Copy();
            }
            states = copy;
            current = current != null && copy.TryGetValue(current.name, out AnimationState c) ? c : null;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        float playStart = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        public float time
        {
            get { return playStart < 0f ? 0f : Time.time - playStart; }
            set { playStart = Time.time - value; }
        }

        // Playing lasts the clip's length (blank clips have none) or, when looping, until stopped.
        public bool isPlaying
        {
            get { return playStart >= 0f && clip != null && (loop || Time.time - playStart < clip.length); }
        }

        // No sound is made: what would be heard is logged.
        public void Play()
        {
            playStart = Time.time;
            Debug.Log("Audio: play '" + (clip != null ? clip.name : "(no clip)") + "' on " + gameObject.name);
        }

        public void Stop()
        {
            playStart = -1f;
        }

        /// <summary>
        /// Pause forgets the position just as Stop does, so time reads 0 and isPlaying reads false.
        /// In Unity a paused source keeps its time and resumes from it.
        /// </summary>
        public void Pause()
        {
            playStart = -1f;
        }

        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, unlike Unity, which plays the clip once
        /// over whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
    }
}
