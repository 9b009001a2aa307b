// Stand-in for the Unity engine: time, logging, PlayerPrefs, screen and camera, audio and meshes,
// plain enough for the game's scripts to run; no sound device and no renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in the plain file named by PLAYERPREFS_PATH (~/.playerprefs otherwise), one "type key value" line a key.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs") : path;
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        data[parts[1]] = parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)int.Parse(parts[2], CultureInfo.InvariantCulture);
                    }
                return data;
            }
        }

        internal static void Reload() => data = null;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Data)
                lines.Add((pair.Value is float ? "float" : "int") + "\t" + pair.Key + "\t" + ((IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, where these follow the real window or
        /// display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public sealed class Camera : Component
    {
        // The canvas origin sits at the centre of the screen.
        internal static Vector3 ToScreen(Vector3 position) => position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        /// <summary>
        /// Only offsets by half the fixed screen; the camera's position and projection, which Unity
        /// applies, are ignored.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => ToScreen(position);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera and the rectangle's rotation and scale and always returns true,
            // where Unity returns false when the point cannot be mapped onto the rectangle's
            // plane.
            localPoint = (Vector3)screenPoint - Camera.ToScreen(rect.position);
            return true;
        }
    }

    public sealed class Canvas : Component
    {
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Component
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
    }

    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Component
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        /// <summary>
        /// Empty in this stub, so nothing plays, unlike Unity; and isPlaying, once set by Play,
        /// never turns false again.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Color[] colorArray = new Color[0];
        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }
        public Color[] colors { get => (Color[])colorArray.Clone(); set => colorArray = (Color[])value.Clone(); }
    }

    public sealed class CanvasRenderer : Component
    {
        internal Mesh mesh;
        public void SetMesh(Mesh mesh) => this.mesh = mesh;
    }
}
