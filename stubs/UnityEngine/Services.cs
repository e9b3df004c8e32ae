// Stand-in for Unity's time, log, screen, camera, sound, renderers, saved preferences and JSON.
// Sounds are not heard: playing one writes its clip's name to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return Engine.frameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.frameTime; } }
        /// <summary>
        /// Unity's fixedDeltaTime is a set step, 0.02 s by default, not the frame time returned
        /// here.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.frameTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception, Object context = null) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity gives the real screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            // Any UI culture other than ru gives English, while Unity reports the device language
            // from a far longer list.
            get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;

        /// <summary>Orthographic: the camera's position maps to the screen's centre.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = Screen.height / 2f / orthographicSize;
            var offset = position - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * unit, Screen.height / 2f + offset.y * unit, offset.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip sound)
        {
            if (!mute && sound != null) Debug.Log("sound: " + sound.name);
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        public float endWidth;
        Vector3[] positions = new Vector3[0];

        public int numPositions { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    /// <summary>
    /// Saved strings, kept in a JSON file: by default playerprefs.json in the folder "archery" under
    /// the user's local application data (~/.local/share/archery on Linux); tests point path elsewhere.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery", "playerprefs.json");
        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values()
        {
            if (loadedPath != path)
            {
                loadedPath = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }

        /// <summary>Reads the file again at the next access, as a new start of the game does.</summary>
        internal static void Reload() { loadedPath = null; }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values().TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values()[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(Values()));
        }
    }

    /// <summary>JSON of an object's public fields of plain types (numbers, bools, strings).</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Only public primitive and string fields are read and written. Unity's JsonUtility also
        /// handles arrays, lists, nested serializable objects and private fields marked
        /// SerializeField.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(object obj)
        {
            return obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string));
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(Fields(obj).ToDictionary(f => f.Name, f => f.GetValue(obj)));
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var document = JsonDocument.Parse(json).RootElement;
            foreach (var f in Fields(objectToOverwrite))
            {
                if (document.TryGetProperty(f.Name, out var value))
                {
                    f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType));
                }
            }
        }
    }
}
