using UnityEngine;

namespace MivoNor.Utils
{
    /// <summary>
    /// Base of the managers: Instance is set when the first object of the type wakes, and that
    /// object survives scene loads; a later copy destroys its own object.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get { return instance; }
        }

        protected void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = (T)this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
            Init();
        }

        protected virtual void Init()
        {
        }
    }
}
