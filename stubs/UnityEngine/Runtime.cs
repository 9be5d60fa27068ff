// Stand-in for the rest of the game engine's API that the scripts call (namespace UnityEngine):
// time, input, saved preferences, the application, logging, the camera, rendering (no pixels are
// drawn: art is blank), audio (clips only have a length) and particles. Plain stand-in.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal static float realtimeSinceStartup { get; private set; }

        internal static void Advance()
        {
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += Engine.FrameTime;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = time = realtimeSinceStartup = 0f; }
    }

    public static class Input
    {
        static bool _pending, _down;

        // The host presses the screen; the press is seen during the next frame.
        public static void Tap() { _pending = true; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
        internal static void BeginFrame() { _down = _pending; _pending = false; }
        internal static void Reset() { _pending = _down = false; }
    }

    // Kept in memory for the life of the process, which stands for the device's storage.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Always 0, unlike Unity, which gives the index of the level last loaded.
        /// </summary>
        public static int loadedLevel { get { return 0; } }

        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("Open URL " + url); }
        // The scene is built again at the end of this frame with the host's builder.
        public static void LoadLevel(int index) { Engine.RequestLoad(); }
        internal static void Reset() { OpenedURLs.Clear(); }
    }

    public static class Debug
    {
        public static TextWriter Output = Console.Error;
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message) { Output.WriteLine(message); }
        public static void LogError(object message) { Errors.Add("" + message); Output.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Errors.Add(e.ToString()); Output.WriteLine(e); }
    }

    public static class Handheld
    {
        public static int Vibrations { get; private set; }
        /// <summary>
        /// Only counts calls; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() { Vibrations++; }
    }

    // Orthographic only; the screen is pixelWidth by pixelHeight.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1136, pixelHeight = 640;

        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (go.tag == "MainCamera" && Engine.IsLive(go))
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
    }

    // A renderer's box is its object's collider box, or a unit square scaled with the object.
    public class Renderer : Behaviour
    {
        public Material material = new Material();
        public bool isVisible { get; private set; }

        public Bounds bounds
        {
            get
            {
                var box2D = GetComponent<Collider2D>();
                if (box2D != null) return box2D.bounds;
                var box = GetComponent<Collider>();
                if (box != null) return box.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }

        // After LateUpdate: what the main camera sees, with OnBecameVisible / OnBecameInvisible.
        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            var view = new Bounds();
            if (cam != null)
            {
                Vector3 min = cam.ViewportToWorldPoint(Vector3.zero), max = cam.ViewportToWorldPoint(Vector3.one);
                view = new Bounds((min + max) / 2f, new Vector3(max.x - min.x, max.y - min.y, float.PositiveInfinity));
            }
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed) continue;
                bool live = Engine.IsLive(go);
                foreach (var r in go.GetComponents<Renderer>())
                {
                    var b = r.bounds;
                    b.size = new Vector3(b.size.x, b.size.y, 0);
                    bool visible = live && r.enabled && cam != null && view.Intersects(b);
                    if (visible == r.isVisible) continue;
                    r.isVisible = visible;
                    if (live) go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    [Serializable]
    public class Mesh
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    [Serializable]
    public class Material
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    // Pixels are RGBA bytes; the screen's picture is blank, since nothing is drawn.
    public class Texture2D : Texture
    {
        readonly byte[] _pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new byte[width * height * 4]; }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--) { raw.WriteByte(0); raw.Write(_pixels, y * width * 4, width * 4); }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width); BigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            var packed = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            var cam = Camera.main;
            return cam != null ? new Texture2D(cam.pixelWidth, cam.pixelHeight) : new Texture2D(1, 1);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Sounds are blank: a clip is a name and a length.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays in real time: isPlaying turns false once the clip's length has passed, unless looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool _playing;
        float _endTime;

        public bool isPlaying { get { return _playing && clip != null && (loop || Time.realtimeSinceStartup < _endTime); } }
        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _endTime = Time.realtimeSinceStartup + clip.length;
        }
        public void Stop() { _playing = false; }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
        public bool isPlaying { get; private set; }
        public int Emitted { get; private set; }

        public void Play() { isPlaying = true; }
        /// <summary>
        /// Only adds to a count: no particles are made or simulated, unlike Unity's Emit.
        /// </summary>
        public void Emit(int count) { Emitted += count; }
    }

    public static class Gizmos
    {
        // Editor drawing: nothing is drawn outside the editor.
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
