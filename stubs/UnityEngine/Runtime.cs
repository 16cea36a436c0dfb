// Stand-in for UnityEngine's runtime statics (Time, Screen, Input, Application, Random,
// SystemInfo, Debug, PlayerPrefs, SceneManager), its asset types (Sprite, Font, AudioClip,
// TextAsset: named assets, art is a blank placeholder) and the editor attributes. The host sets
// the screen, presses keys and runs the frames through Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public enum KeyCode { None, Escape }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float maximumDeltaTime { get; } = 1f / 3f;
    }

    /// <summary>A phone in portrait at start; the host changes it through Engine.SetScreen.</summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static ScreenOrientation orientation { get; internal set; } = ScreenOrientation.Portrait;
    }

    /// <summary>A key reads as down for the one frame after the host presses it.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // This stub always reports Android. Unity reports the platform the player is actually
            // running on.
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // This stub only logs the URL. Unity hands the URL to the device so it is opened.
            Debug.Log("[device] open " + url);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // This stub returns the same fixed string on every machine. Unity returns an
            // identifier specific to the device.
            get { return "local-device"; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>
    /// Ints, floats and strings kept in a file per scene under Engine.PrefsFolder (each scene is its
    /// own app). Written on Save and when the application pauses, loses focus or quits.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Engine.PrefsFolder, SceneManagement.SceneManager.GetActiveScene().name + ".prefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string Get(string key, string kind)
        {
            return Values.TryGetValue(key, out string stored) && stored.StartsWith(kind) ? stored.Substring(kind.Length) : null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string stored = Get(key, "i:");
            return stored == null ? defaultValue : int.Parse(stored, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string stored = Get(key, "f:");
            return stored == null ? defaultValue : float.Parse(stored, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s:" + value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.PrefsFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the header text. Unity's HeaderAttribute keeps it in its public header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene(string.Empty);

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}
