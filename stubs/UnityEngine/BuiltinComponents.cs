// Stand-in for Unity's built-in components used by the game: AudioSource (nothing is heard; playing
// while disabled logs Unity's warning), Animator (nothing is animated; SetBool while inactive logs
// Unity's warning), Camera (Camera.main is the active camera tagged "MainCamera"; orthographic
// screen/viewport to world mapping), Collider/BoxCollider (enabled, bounds).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_PlayOnAwake = true;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        public void Play()
        {
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
        }

        internal override void EngineEnable()
        {
            if (m_PlayOnAwake && m_audioClip != null) Play();
        }
    }

    public class Animator : Behaviour
    {
        bool Usable()
        {
            if (m_go != null && m_go.activeInHierarchy && enabled) return true;
            Debug.LogWarning("Animator is not playing an AnimatorController");
            return false;
        }

        public void SetBool(string name, bool value) { Usable(); }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 1f;
        [SerializeField] Rect m_NormalizedViewPortRect = new Rect(0, 0, 1, 1);
        float m_aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public int pixelWidth => (int)(Screen.width * m_NormalizedViewPortRect.width);
        public int pixelHeight => (int)(Screen.height * m_NormalizedViewPortRect.height);

        /// <summary>Screen width / height over the viewport rect, unless set.</summary>
        public float aspect
        {
            get => m_aspect > 0 ? m_aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => m_aspect = value;
        }

        public void ResetAspect() => m_aspect = -1f;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // Rotation is ignored, and z is simply added to the camera's z, as if the camera
            // always looked along +z. Unity applies the camera's rotation and takes z as the
            // distance in front of it.
            return new Vector3(p.x + (v.x - 0.5f) * 2f * m_OrthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * m_OrthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(pixelWidth > 0 ? s.x / pixelWidth : 0, pixelHeight > 0 ? s.y / pixelHeight : 0, s.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>World-space box; empty while disabled or inactive, as Unity.</summary>
        public Bounds bounds => m_Enabled && m_go.activeInHierarchy ? WorldBounds() : new Bounds();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] Vector3 m_Center;
        internal override Bounds WorldBounds()
        {
            Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
            // The box keeps the world axes whatever the transform's rotation, while Unity's bounds
            // enclose the rotated box and so grow under rotation.
            return new Bounds(transform.TransformPoint(m_Center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}
