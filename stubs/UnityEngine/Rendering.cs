// Stand-in for the Unity engine (UnityEngine): shaders, materials, textures, fonts, renderers, particles, Camera, render and quality settings.
// No GPU or art assets exist here: a shader or texture is a named placeholder, a material keeps its properties in dictionaries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public const string ErrorShaderName = "Hidden/InternalErrorShader";
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public int maximumLOD { get; set; } = int.MaxValue;
        /// <summary>
        /// Always true here; Unity reports whether the shader can run on the current graphics
        /// hardware.
        /// </summary>
        public bool isSupported => true;

        // No shader assets are shipped: every named shader is a placeholder of that name, found again on
        // the next call; an empty name gives the engine's error shader.
        public static Shader Find(string name)
        {
            // Unity returns null for a name with no shader in the build; here any name yields a
            // shader, so a wrong name still gives a usable object.
            if (string.IsNullOrEmpty(name)) name = ErrorShaderName;
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            // The main colour and texture every material offers through color and mainTexture.
            colors["_Color"] = Color.white;
            textures["_MainTex"] = null;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// Only properties set so far count, plus _Color and _MainTex added by the shader
        /// constructor; Unity answers from the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) =>
            colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name);

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : vectors.TryGetValue(name, out Vector4 v) ? (Color)v : default;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetInt(string name, int value) => floats[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : colors.TryGetValue(name, out Color c) ? (Vector4)c : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;

        public void CopyPropertiesFromMaterial(Material m)
        {
            foreach (var kv in m.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in m.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in m.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in m.textures) textures[kv.Key] = kv.Value;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Font : Object
    {
        readonly HashSet<(char, int, FontStyle)> requested = new HashSet<(char, int, FontStyle)>();

        public bool dynamic { get; set; } = true;
        public int fontSize { get; set; }

        // Puts the characters into the font's glyph set for that size and style (no texture exists to draw them in).
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            if (characters == null) return;
            foreach (char c in characters) requested.Add((c, size, style));
        }
        public bool HasRequested(char c, int size, FontStyle style) => requested.Contains((c, size, style));
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; }
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new[] { value }; else shared[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value != null ? (Material[])value.Clone() : new Material[0]; } }

        // Reading material gives this renderer its own copy, named "<name> (Instance)", as the engine does.
        public Material material
        {
            get
            {
                if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                shared[0] = Instanced(shared[0]);
                return shared[0];
            }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) shared[i] = Instanced(shared[i]);
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Instanced(Material m)
        {
            if (m == null || m.instanceOwner == this) return m;
            return new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
        }

        /// <summary>
        /// A plain renderer, MeshRenderer included, gets a zero-size box at its position because no
        /// mesh is attached; Unity's MeshRenderer bounds enclose the mesh it draws.
        /// </summary>
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds => Physics.WorldBounds(transform, LocalBounds);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, Math.Max(0, value)); } }

        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    // No particle simulation runs: particles are the ones emitted or set, and they age as game time passes.
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 angularVelocity { get; set; }
            public float rotation { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public Color32 color { get; set; }
        }

        readonly List<Particle> particles = new List<Particle>();
        float lastAged = float.NaN;

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        public int particleCount { get { Age(); return particles.Count; } }

        void Age()
        {
            float now = Time.time;
            if (!float.IsNaN(lastAged) && !isPaused && now > lastAged)
            {
                float dt = (now - lastAged) * playbackSpeed;
                for (int i = particles.Count - 1; i >= 0; i--)
                {
                    Particle p = particles[i];
                    p.lifetime -= dt;
                    p.position += p.velocity * dt;
                    if (p.lifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
                }
            }
            lastAged = now;
        }

        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored, where Unity also plays, stops or pauses child systems; playing
        /// starts no emission here.
        /// </summary>
        public void Play(bool withChildren) { Age(); isPlaying = true; isPaused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { Age(); isPlaying = false; isPaused = false; }
        public void Pause() { Age(); isPaused = true; isPlaying = false; }
        public void Clear() { particles.Clear(); lastAged = Time.time; }
        public void Emit(int count)
        {
            Age();
            // Each particle starts at the transform position with a uniformly random direction;
            // Unity takes the start point and direction from the emission shape, which is a cone
            // by default.
            for (int i = 0; i < count; i++)
                particles.Add(new Particle
                {
                    position = transform.position, velocity = Random.onUnitSphere * startSpeed, size = startSize,
                    lifetime = startLifetime, startLifetime = startLifetime, color = startColor
                });
        }
        public int GetParticles(Particle[] buffer)
        {
            Age();
            int n = Math.Min(buffer.Length, particles.Count);
            for (int i = 0; i < n; i++) buffer[i] = particles[i];
            return n;
        }
        public void SetParticles(Particle[] buffer, int size)
        {
            Age();
            particles.Clear();
            for (int i = 0; i < Math.Min(size, buffer.Length); i++) if (buffer[i].lifetime > 0f) particles.Add(buffer[i]);
        }
    }

    public class Camera : Behaviour
    {
        float? aspectOverride;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get { return aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { aspectOverride = value; } }
        public void ResetAspect() => aspectOverride = null;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
                return list.ToArray();
            }
        }

        // Camera space: x right, y up, z forward along the view; scale of the transform is not applied.
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromCamera(Vector3 local) => transform.position + transform.rotation * local;
        float HalfHeightAt(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float hh = HalfHeightAt(c.z), hw = hh * aspect;
            return new Vector3((c.x / hw + 1f) * 0.5f, (c.y / hh + 1f) * 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeightAt(v.z), hw = hh * aspect;
            return FromCamera(new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // The ray starts on the near plane; a perspective ray points away from the camera position.
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 start = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.rotation * Vector3.forward : start - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }
}
