// Stand-in for Unity's small services: Time (driven by the Engine loop), Debug (lines go to Engine.Log),
// Application, Screen, Input/Touch, Resources (over Engine.AddResource), GUI/GUIStyle (nothing drawn).
// Added members, not in Unity, for host/ and tests: Application.LastOpenedURL (last OpenURL argument),
// Application.QuitCalled, setters for Application.platform/isEditor, Screen.width/height and
// Debug.isDebugBuild, Input.SetTouches(...) (the touches Input reports).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime => Engine.FrameSeconds * Engine.s_timeScale;
        public static float unscaledTime => (float)Engine.s_unscaledTime;
        public static float unscaledDeltaTime => Engine.FrameSeconds;
        public static float realtimeSinceStartup => (float)Engine.s_unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.s_frameCount;
        public static float timeScale { get => Engine.s_timeScale; set => Engine.s_timeScale = Math.Max(0f, value); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        static void Add(string line)
        {
            Engine.Log.Add(line);
            if (Engine.Echo) Console.WriteLine(line);
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Add(Text(message));
        public static void Log(object message, Object context) => Add(Text(message));
        public static void LogFormat(string format, params object[] args) => Add(string.Format(format, args));
        public static void LogWarning(object message) => Add("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => Add("Warning: " + Text(message));
        public static void LogWarningFormat(string format, params object[] args) => Add("Warning: " + string.Format(format, args));
        public static void LogError(object message) => Add("Error: " + Text(message));
        public static void LogError(object message, Object context) => Add("Error: " + Text(message));
        public static void LogErrorFormat(string format, params object[] args) => Add("Error: " + string.Format(format, args));
        public static void LogException(Exception exception) => Add("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Engine.PersistentPath();

        public static int loadedLevel { get; internal set; }

        /// <summary>Added: the last URL given to OpenURL (nothing is opened).</summary>
        public static string LastOpenedURL { get; set; }

        /// <summary>Added: set when Quit was called.</summary>
        public static bool QuitCalled { get; set; }

        public static void OpenURL(string url) => LastOpenedURL = url;
        public static void Quit() => QuitCalled = true;

        internal static void ResetAll()
        {
            platform = RuntimePlatform.Android;
            isEditor = false;
            targetFrameRate = -1;
            loadedLevel = 0;
            LastOpenedURL = null;
            QuitCalled = false;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi => 420f;

        internal static void ResetAll()
        {
            width = 1080;
            height = 1920;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];

        /// <summary>Added: the touches Input reports until the next call (none by default).</summary>
        public static void SetTouches(params Touch[] touches) => s_touches = touches ?? new Touch[0];

        internal static void ResetAll() => s_touches = new Touch[0];
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Engine.LoadResource(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)Engine.LoadResource(path, typeof(T));
        public static Object[] LoadAll(string path) => Engine.LoadAllResources(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance) => Engine.LoadAllResources(path, systemTypeInstance);

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = Engine.LoadAllResources(path, typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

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
        public static void Label(Rect position, string text) => Engine.Labels.Add(text);
    }
}
