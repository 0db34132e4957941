// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): LoadScene builds the
// scene declared with Engine.AddScene, at the end of the current frame (at once when no frame runs).
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub, while Unity's LoadSceneMode also has Additive, which
    /// loads a scene alongside those already open.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal readonly int m_handle;
        readonly string m_name;

        internal Scene(string name, int handle)
        {
            m_name = name;
            m_handle = handle;
        }

        public string name => m_name ?? "";
        public override bool Equals(object o) => o is Scene s && s.m_handle == m_handle;
        public override int GetHashCode() => m_handle;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.LoadScene(index);
        }
    }
}
