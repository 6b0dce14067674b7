// Stand-in for the Unity engine, not the engine: time, input, log, PlayerPrefs, JSON, scenes,
// camera, screen, blank textures and sprites, sound and 2D trigger colliders. Nothing is drawn or
// heard; each keeps only what the game reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Application
    {
        private static string dataPath = Path.GetFullPath("userdata");
        /// <summary>Set by Quit; the host ends the program when it sees it.</summary>
        public static bool quitRequested;

        /// <summary>The host may point it elsewhere; PlayerPrefs then read that folder's file.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>
        /// Only sets the flag; Unity's Quit ends the player itself.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>Kept in memory and written to prefs.json in persistentDataPath by Save.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Reload() { store = null; }

        private static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { Data.floats[key] = value; }
        public static void SetString(string key, string value) { Data.strings[key] = value; }
        /// <summary>
        /// Clears memory only; the file keeps old values until Save, which alone writes, where
        /// Unity also saves on quit.
        /// </summary>
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public enum KeyCode
    {
        None, Space, Escape, Return, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>The host's own: a key goes down (and stays held until Release).</summary>
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        internal static void EndFrame() { down.Clear(); }
        internal static void ReleaseAll() { held.Clear(); down.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        /// <summary>
        /// Answers at once with -1, 0 or 1, e.g. Right and A held give 1 - 1 = 0, where Unity
        /// smooths the value; any name but Horizontal reads the vertical keys, where Unity throws
        /// for an unknown axis.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            bool horizontal = axisName == "Horizontal";
            bool plus = GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) || GetKey(horizontal ? KeyCode.D : KeyCode.W);
            bool minus = GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) || GetKey(horizontal ? KeyCode.A : KeyCode.S);
            return (plus ? 1f : 0f) - (minus ? 1f : 0f);
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json writes public fields and public properties, where Unity's JsonUtility
        /// takes fields but no properties.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Screen
    {
        public static int width => 320;
        public static int height => 180;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f);
        public float orthographicSize = 5f;
        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // With size 5 and height 180 a pixel is 10/180 units, so pixel (320, 180) lands 8.89
            // right and 5 up of the camera; z passes through unchanged, where Unity adds the
            // camera's z.
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            return new Vector3(transform.position.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                transform.position.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    /// <summary>A blank picture: its size and raw pixels, no image codec.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        private byte[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }

        private void Resize(int w, int h) { width = w; height = h; pixels = new byte[w * h * 4]; }

        /// <summary>Not PNG: the size, then the pixels as they are.</summary>
        public byte[] EncodeToPNG()
        {
            return BitConverter.GetBytes(width).Concat(BitConverter.GetBytes(height)).Concat(pixels).ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            int w = BitConverter.ToInt32(data, 0), h = BitConverter.ToInt32(data, 4);
            if (w <= 0 || h <= 0 || data.Length != 8 + w * h * 4) return false;
            Resize(w, h);
            Array.Copy(data, 8, pixels, 0, pixels.Length);
            return true;
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class AudioSource : Component
    {
        public void Play() { Console.WriteLine($"[звук] {name}"); }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps each exposed parameter's value; no sound is mixed.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Accepts any name and returns true; Unity returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Replaces the scene's objects at the end of the frame with those its builder makes.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.sceneBuilders.ContainsKey(sceneName)) { Debug.LogError($"Scene '{sceneName}' is not registered"); return; }
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
