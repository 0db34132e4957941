// The stand-in engine's own control surface (not a Unity API), for host/ and tests:
//   AddScene(name, build), NewPrefab(name), AddResource(path, asset), Frame(), RunFrames(n),
//   RunUntil(cond, maxSeconds = 30), SetFocus(bool), Reset(), Exceptions, Log,
//   PersistentDataPath, FrameSeconds, Labels.
// It also holds the player loop: object registry, lifecycle calls by name (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), deferred destroys and scene loads.
//
// Frame order: time advances by FrameSeconds, WWW answers due are delivered,
// pending Starts, Update, due coroutines and Invokes, LateUpdate, OnGUI, end-of-frame coroutines, deferred
// destroys, then a pending scene load. Exceptions thrown by game code are caught, added to Exceptions,
// logged with Debug.LogException, and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time per frame (30 frames a second).</summary>
        public const float FrameSeconds = 1f / 30f;

        /// <summary>Exceptions thrown by game code in lifecycle calls, coroutines, Invoke.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Debug.Log* lines: "msg", "Warning: msg", "Error: msg", "Exception: ...".</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>The texts GUI.Label was given by the last frame's OnGUI calls (nothing is drawn).</summary>
        public static readonly List<string> Labels = new List<string>();

        /// <summary>Folder for Application.persistentDataPath (default: temp/game-persistent), created on first use.</summary>
        public static string PersistentDataPath;

        internal enum Phase { None, Web, Start, Update, Coroutines, LateUpdate, EndOfFrame, Destroy }

        internal static double s_time;
        internal static int s_frameCount;
        internal static bool s_inFrame;
        internal static Phase s_phase;
        static int s_building;
        static bool s_loading;
        static int? s_pendingScene;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Behaviour> s_pendingStart = new List<Behaviour>();
        static readonly List<(Object obj, double due)> s_pendingDestroy = new List<(Object, double)>();
        static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        static readonly Dictionary<string, List<Object>> s_resources = new Dictionary<string, List<Object>>();
        static Scene s_active = new Scene("", 0);
        static int s_sceneHandle;

        // ---- control surface ----

        /// <summary>Declares the next scene (build index 0, 1, 2... in call order).</summary>
        public static void AddScene(string name, Action build) => s_scenes.Add((name, build));

        /// <summary>A prefab asset: never woken, not found by Find/FindObjectOfType, survives scene loads.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go.m_asset = true;
            return go;
        }

        /// <summary>An asset for Resources.Load/LoadAll at path (e.g. "SoundFiles/3,7").</summary>
        public static void AddResource(string path, Object asset)
        {
            path = path.Trim('/');
            if (!s_resources.TryGetValue(path, out var list)) s_resources[path] = list = new List<Object>();
            list.Add(asset);
            if ((object)asset != null) asset.m_isAsset = true;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Runs frames until cond holds (checked before each frame); false after maxSeconds of frames.</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds = 30f)
        {
            int max = (int)Math.Ceiling(maxSeconds / FrameSeconds - 1e-4);
            for (int i = 0; i < max; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        /// <summary>The app gains or loses focus: OnApplicationFocus/OnApplicationPause on active behaviours.</summary>
        public static void SetFocus(bool focus)
        {
            if (focus)
            {
                Broadcast("OnApplicationPause", false);
                Broadcast("OnApplicationFocus", true);
            }
            else
            {
                Broadcast("OnApplicationFocus", false);
                Broadcast("OnApplicationPause", true);
            }
        }

        /// <summary>Destroys everything (objects, prefabs, scenes, resources, PlayerPrefs); time back to 0.</summary>
        public static void Reset()
        {
            if (s_inFrame) throw new InvalidOperationException("Engine.Reset inside a frame");
            for (int round = 0; round < 10 && s_roots.Count > 0; round++)
                foreach (GameObject go in s_roots.ToArray()) DestroyGameObject(go);
            s_roots.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_scenes.Clear();
            s_resources.Clear();
            s_pendingScene = null;
            s_loading = false;
            s_building = 0;
            s_active = new Scene("", 0);
            Coroutines.Clear();
            WWW.ResetAll();
            PlayerPrefs.DeleteAll();
            Input.ResetAll();
            Screen.ResetAll();
            Application.ResetAll();
            Debug.isDebugBuild = false;
            s_time = 0;
            s_frameCount = 0;
            Exceptions.Clear();
            Log.Clear();
            Labels.Clear();
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            if (s_inFrame) throw new InvalidOperationException("Engine.Frame inside a frame");
            s_inFrame = true;
            try
            {
                s_frameCount++;
                s_time += FrameSeconds;

                s_phase = Phase.Web;
                WWW.DeliverDue();

                s_phase = Phase.Start;
                RunStarts();

                s_phase = Phase.Update;
                foreach (MonoBehaviour mb in Running())
                    if (mb.m_onEnabled && !mb.m_destroyed) SendMessageTo(mb, "Update", null);

                s_phase = Phase.Coroutines;
                Coroutines.RunDue();

                s_phase = Phase.LateUpdate;
                foreach (MonoBehaviour mb in Running())
                    if (mb.m_onEnabled && !mb.m_destroyed) SendMessageTo(mb, "LateUpdate", null);

                // OnGUI is sent once per frame here, so Labels holds a single pass. Unity calls
                // OnGUI several times a frame, once for each GUI event such as layout and repaint.
                Labels.Clear();
                foreach (MonoBehaviour mb in Running())
                    if (mb.m_onEnabled && !mb.m_destroyed) SendMessageTo(mb, "OnGUI", null);

                s_phase = Phase.EndOfFrame;
                Coroutines.RunEndOfFrame();

                s_phase = Phase.Destroy;
                ProcessDestroys();
            }
            finally
            {
                s_inFrame = false;
                s_phase = Phase.None;
            }
            DrainPendingScene();
        }

        // ---- lifecycle ----

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static bool LifecycleAllowed(GameObject go)
        {
            if (s_building > 0 || go.m_destroyed) return false;
            for (Transform t = go.m_transform; t != null; t = t.m_parent)
            {
                if (t.m_go.m_destroying) return false;
                if (t.m_parent == null && t.m_go.m_asset) return false;
            }
            return true;
        }

        /// <summary>Brings every behaviour of go and its children in line with the active state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b) RefreshBehaviour(b);
            }
            if (!go.activeInHierarchy)
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_parent == go.m_transform) Refresh(child.m_go);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.m_go;
            if (b.m_destroyed || go == null) return;
            bool active = go.activeInHierarchy && LifecycleAllowed(go);
            if (active && !b.m_awoken)
            {
                b.m_awoken = true;
                b.EngineAwake();
                if (b.m_destroyed) return;
                active = go.activeInHierarchy && LifecycleAllowed(go);
            }
            bool want = active && b.m_Enabled;
            if (want && !b.m_onEnabled)
            {
                b.m_onEnabled = true;
                if (!b.m_started && !b.m_startQueued && b is MonoBehaviour)
                {
                    b.m_startQueued = true;
                    s_pendingStart.Add(b);
                }
                b.EngineEnable();
            }
            else if (!want && b.m_onEnabled)
            {
                b.m_onEnabled = false;
                b.EngineDisable();
            }
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100 && s_pendingStart.Count > 0; round++)
            {
                Behaviour[] list = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                foreach (Behaviour b in list)
                {
                    b.m_startQueued = false;
                    if (b.m_destroyed || b.m_started || !b.m_onEnabled) continue;
                    b.m_started = true;
                    SendMessageTo((MonoBehaviour)b, "Start", null);
                }
            }
        }

        /// <summary>Started, enabled behaviours on active scene objects, in hierarchy order.</summary>
        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in s_roots.ToArray())
                if (!root.m_asset) CollectRunning(root, list);
            return list;
        }

        static void CollectRunning(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.m_activeSelf || go.m_destroyed) return;
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour mb && mb.m_onEnabled && mb.m_started) list.Add(mb);
            foreach (Transform child in go.m_transform.m_children)
                CollectRunning(child.m_go, list);
        }

        static void Broadcast(string message, bool value)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in s_roots.ToArray())
                if (!root.m_asset) CollectEnabled(root, list);
            foreach (MonoBehaviour mb in list)
                if (mb.m_onEnabled && !mb.m_destroyed) SendMessageTo(mb, message, value, 1);
        }

        static void CollectEnabled(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.m_activeSelf || go.m_destroyed) return;
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour mb && mb.m_onEnabled) list.Add(mb);
            foreach (Transform child in go.m_transform.m_children)
                CollectEnabled(child.m_go, list);
        }

        // ---- messages by name ----

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived instance method of that name (any access) taking at most maxParams parameters.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            var key = (type, name, maxParams);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= maxParams)
                    {
                        if (found == null || m.GetParameters().Length > found.GetParameters().Length) found = m;
                    }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls mb's method of that name if it has one (an IEnumerator result runs as a coroutine).</summary>
        internal static bool SendMessageTo(MonoBehaviour mb, string name, object arg, int maxParams = 0)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, maxParams);
            if (m == null) return false;
            Call(mb, m, arg);
            return true;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            object result;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return;
            }
            // Here any message method that returns an IEnumerator starts a coroutine, including
            // Update and LateUpdate. Unity does not run an Update written as a coroutine and logs
            // a script error for it instead.
            if (result is IEnumerator routine && mb) mb.StartCoroutine(routine);
        }

        // ---- hierarchy ----

        internal static void AddRoot(GameObject go) => s_roots.Add(go);

        internal static int RootIndex(GameObject go) => s_roots.IndexOf(go);

        internal static void Reparent(Transform t, Transform newParent)
        {
            GameObject go = t.m_go;
            GameObject oldRoot = go.Root;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else s_roots.Remove(go);
            t.m_parent = newParent;
            if (newParent != null) newParent.m_children.Add(t);
            else
            {
                go.m_asset = oldRoot.m_asset;
                go.m_dontDestroy = oldRoot.m_dontDestroy;
                s_roots.Add(go);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_go;
            if (go == null) return;
            if (go.m_transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_dontDestroy = true;
        }

        static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in s_roots.ToArray())
                if (!root.m_asset && !root.m_destroyed)
                    foreach (GameObject go in Tree(root)) yield return go;
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                foreach (GameObject g in Tree(child.m_go)) yield return g;
        }

        internal static GameObject FindActive(string name)
        {
            if (name == null) return null;
            if (!name.Contains("/"))
            {
                foreach (GameObject go in SceneObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (fromRoot && go.m_transform.m_parent != null) continue;
                Transform t = go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.m_go.activeInHierarchy) return t.m_go;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            s_pendingDestroy.Add((obj, s_time + delay));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_pendingDestroy.Count; i++)
                    if (s_pendingDestroy[i].due <= s_time + 1e-6)
                    {
                        due.Add(s_pendingDestroy[i].obj);
                        s_pendingDestroy.RemoveAt(i--);
                    }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o, false);
            }
        }

        internal static void DestroyNow(Object obj, bool allowDestroyingAssets)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            GameObject owner = obj as GameObject ?? (obj as Component)?.m_go;
            if (!allowDestroyingAssets && (obj.m_isAsset || (owner != null && owner.Root.m_asset)))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        if (b.m_onEnabled) { b.m_onEnabled = false; b.EngineDisable(); }
                        if (b.m_awoken) b.EngineDestroy();
                    }
                    c.m_destroyed = true;
                    c.m_go?.m_components.Remove(c);
                    if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvoke(mb, null); }
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed || go.m_destroying) return;
            var all = new List<GameObject>(Tree(go));
            foreach (GameObject g in all) g.m_destroying = true;
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour b && b.m_onEnabled) { b.m_onEnabled = false; b.EngineDisable(); }
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour b && b.m_awoken && !b.m_destroyed) b.EngineDestroy();
            Transform t = go.m_transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else s_roots.Remove(go);
            t.m_parent = null;
            foreach (GameObject g in all)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvoke(mb, null); }
                }
            }
        }

        // ---- scenes ----

        internal static Scene ActiveScene => s_active;

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_scenes.Count; i++)
                if (s_scenes[i].name == name || name.EndsWith("/" + s_scenes[i].name + ".unity")) return i;
            return -1;
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= s_scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pendingScene = index;
            // When LoadScene is called outside a frame, for example from test code, the new scene
            // is built and woken before LoadScene returns. Unity's SceneManager.LoadScene does not
            // finish loading until the next frame.
            if (!s_inFrame && !s_loading) DrainPendingScene();
        }

        static void DrainPendingScene()
        {
            for (int round = 0; round < 100 && s_pendingScene.HasValue && !s_loading; round++)
            {
                int index = s_pendingScene.Value;
                s_pendingScene = null;
                LoadNow(index);
            }
        }

        static void LoadNow(int index)
        {
            s_loading = true;
            try
            {
                foreach (GameObject root in s_roots.ToArray())
                    if (!root.m_asset && !root.m_dontDestroy && !root.m_destroyed) DestroyGameObject(root);
                s_active = new Scene(s_scenes[index].name, ++s_sceneHandle);
                Application.loadedLevel = index;
                s_building++;
                try
                {
                    s_scenes[index].build?.Invoke();
                }
                finally
                {
                    s_building--;
                }
                var sceneRoots = new List<GameObject>();
                foreach (GameObject root in s_roots)
                    if (!root.m_asset && !root.m_dontDestroy && !root.m_destroyed) sceneRoots.Add(root);
                s_building++;
                try
                {
                    Cloner.FillBlanks(sceneRoots);
                }
                finally
                {
                    s_building--;
                }
                foreach (GameObject root in sceneRoots) Refresh(root);
                ProcessDestroys();   // objects destroyed in Awake go before the next frame's Start
            }
            finally
            {
                s_loading = false;
            }
        }

        // ---- resources ----

        internal static Object[] LoadAllResources(string path, Type type)
        {
            path = path.Trim('/');
            var result = new List<Object>();
            foreach (var pair in s_resources)
                if (path.Length == 0 || pair.Key == path || pair.Key.StartsWith(path + "/"))
                    foreach (Object o in pair.Value)
                        if (type.IsInstanceOfType(o) && !o.m_destroyed) result.Add(o);
            return result.ToArray();
        }

        internal static string PersistentPath()
        {
            string p = PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "game-persistent");
            Directory.CreateDirectory(p);
            return p;
        }
    }
}
