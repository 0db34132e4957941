// Stand-in for Unity's small services: Time (driven by the Engine loop), Debug (lines go to Engine.Log),
// Application, Screen, Input/Touch, Resources (over Engine.AddResource), GUI/GUIStyle (nothing drawn).
// Added members, not in Unity, for host/ and tests: Application.LastOpenedURL (last OpenURL argument),
// setters for Application.platform/isEditor, Screen.width/height and
// Debug.isDebugBuild, Input.SetTouches(...) (the touches Input reports).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime => Engine.FrameSeconds;
        public static int frameCount => Engine.s_frameCount;
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        static void Add(string line)
        {
            Engine.Log.Add(line);
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Add(Text(message));
        public static void LogWarning(object message) => Add("Warning: " + Text(message));
        public static void LogError(object message) => Add("Error: " + Text(message));
        public static void LogException(Exception exception) => Add("Exception: " + exception);
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1, IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Engine.PersistentPath();

        public static int loadedLevel { get; internal set; }

        /// <summary>Added: the last URL given to OpenURL (nothing is opened).</summary>
        public static string LastOpenedURL { get; set; }

        public static void OpenURL(string url) => LastOpenedURL = url;

        internal static void ResetAll()
        {
            platform = RuntimePlatform.Android;
            isEditor = false;
            targetFrameRate = -1;
            loadedLevel = 0;
            LastOpenedURL = null;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        internal static void ResetAll()
        {
            width = 1080;
            height = 1920;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];

        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];

        /// <summary>Added: the touches Input reports until the next call (none by default).</summary>
        public static void SetTouches(params Touch[] touches) => s_touches = touches ?? new Touch[0];

        internal static void ResetAll() => s_touches = new Touch[0];
    }

    public static class Resources
    {
        public static Object[] LoadAll(string path, Type systemTypeInstance) => Engine.LoadAllResources(path, systemTypeInstance);

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }

    /// <summary>Nothing is drawn: the engine calls OnGUI once a frame and a label's text goes to Engine.Labels.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Labels.Add(text);
    }
}
