// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// Time, Debug, Input, Resources, the inspector attributes and Gizmos (which draw nothing).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Always 0.02 and read-only here, while Unity lets scripts set fixedDeltaTime (0.02 is
        /// only its default).
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Every frame counts as exactly 0.02 s scaled by timeScale, unlike Unity, which measures
        /// the real time since the last frame.
        /// </summary>
        public static float deltaTime => World.inFixedUpdate ? 0.02f : 0.02f * timeScale;
        public static float time => (float)World.time;
    }

    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored, so no object is linked to the message as it is in the
        /// Unity console.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("[Error] " + message);
    }

    /// <summary>
    /// Only these three keys exist here; Unity's KeyCode has the full keyboard, mouse and joystick
    /// set.
    /// </summary>
    public enum KeyCode { Alpha0, M, Z }

    public static class Input
    {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // 读取 Unity 文本格式的 .asset：m_Name 与各个 "字段: 值" 行
        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue(path, out var cached)) return cached as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
            if (!File.Exists(file)) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            foreach (var line in File.ReadAllLines(file))
            {
                int colon = line.IndexOf(':');
                if (!line.StartsWith("  ") || colon < 0) continue;
                string key = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                if (key == "m_Name") { asset.name = value; continue; }
                var field = typeof(T).GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null) continue;
                var t = field.FieldType;
                field.SetValue(asset, t == typeof(string) ? value
                    : t == typeof(bool) ? (object)(value == "1")
                    : t.IsEnum ? Enum.ToObject(t, int.Parse(value))
                    : Convert.ChangeType(value, t, CultureInfo.InvariantCulture));
            }
            loaded[path] = asset;
            return asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
        public RequireComponent(Type type, Type type2) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
