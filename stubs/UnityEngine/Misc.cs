// Stand-in for the engine (UnityEngine): logging, time, input, screen, saved preferences, JSON
// and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        /// <summary>
        /// Puts the level into the text as a prefix and echoes it to standard error; Unity keeps
        /// the log type apart from the message and adds no prefix.
        /// </summary>
        static void Write(string level, object message)
        {
            EngineHost.Logs.Add(level + message);
            Console.Error.WriteLine(level + message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Sums the frame times the host feeds, rather than reading a real clock as Unity does.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        None = 0,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// What the host fed for this frame: keys pressed and the mouse.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Vector2 s_pointer;
        internal static bool s_mouseDown, s_mouseUp;

        public static Vector3 mousePosition => s_pointer;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is ever fed, so any other button reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_mouseUp;

        internal static void EndFrame()
        {
            s_keysDown.Clear();
            s_mouseDown = s_mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            s_pointer = Vector2.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, unlike Unity, which reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class SystemInfo
    {
        // No graphics device runs under the stand-in.
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
    }

    /// <summary>
    /// Kept in memory; Save writes them to a file beside the program, read back on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_values;
        static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, string> Values => s_values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        /// <summary>
        /// Only this writes the file; Unity also saves preferences when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>
    /// Public and [SerializeField] fields only, enums as numbers; System.Text.Json does the work.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(s_options) { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_options);

        /// <summary>
        /// Fields that the JSON lacks keep their values.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var node = JsonNode.Parse(json).AsObject();
            foreach (var field in Serialization.Fields(objectToOverwrite.GetType()))
            {
                if (node.TryGetPropertyValue(field.Name, out var value))
                    field.SetValue(objectToOverwrite, value.Deserialize(field.FieldType, s_options));
            }
        }

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            info.Properties.Clear();
            foreach (var field in Serialization.Fields(info.Type))
            {
                var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }
    }

    internal static class Serialization
    {
        // Instance fields that the engine serializes: public ones and those marked [SerializeField].
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields and fields of any type pass this test, though Unity
                    // serializes neither readonly fields nor unsupported types.
                    if ((field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) || field.IsDefined(typeof(SerializeField)))
                        yield return field;
                }
            }
        }

        // As the engine does, an object's serializable class fields are never null.
        internal static void CreateSerializableFields(object obj)
        {
            foreach (var field in Fields(obj.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(obj) == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsArray
                    && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(obj, Activator.CreateInstance(type));
            }
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>
    /// Records what is drawn in EngineHost.Labels.
    /// </summary>
    public static class GUILayout
    {
        static Rect s_area;

        public static void BeginArea(Rect screenRect) => s_area = screenRect;
        public static void EndArea() => s_area = default;
        /// <summary>
        /// Layout is not computed: every label records the whole area rect, where Unity places each
        /// label within the area.
        /// </summary>
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Label(string text, GUIStyle style) => EngineHost.Labels.Add((s_area, text, style.normal.textColor));
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}
