// Stand-in for Unity's built-in components used by the game: AudioSource (play state only: nothing is
// heard), Animator (parameters kept while it is active; cleared when disabled, ignored with a warning
// while inactive, as Unity; added member: CurrentState, the last state given to Play), Camera
// (Camera.main is the active camera tagged "MainCamera"; orthographic screen/viewport to world
// mapping), Collider/BoxCollider (enabled, size, center, bounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Mute, m_Loop, m_PlayOnAwake = true;
        [SerializeField] float m_Pitch = 1f;
        bool m_playing;
        double m_playStart;

        public AudioClip clip { get => m_audioClip; set => m_audioClip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float time => m_playing ? (float)(Engine.s_time - m_playStart) : 0f;

        /// <summary>Playing from Play until Stop, or until a clip with a length has run out (unless looping).</summary>
        public bool isPlaying =>
            m_playing && isActiveAndEnabled && m_audioClip != null &&
            (m_Loop || m_audioClip.length <= 0f || Engine.s_time - m_playStart < m_audioClip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_playing = true;
            m_playStart = Engine.s_time;
        }

        public void Stop() => m_playing = false;
        public void Pause() => m_playing = false;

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

        internal override void EngineDisable() => m_playing = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

        /// <summary>The last state given to Play.</summary>
        public string CurrentState { get; private set; }

        bool Usable()
        {
            if (m_go != null && m_go.activeInHierarchy && enabled) return true;
            Debug.LogWarning("Animator is not playing an AnimatorController");
            return false;
        }

        public void SetBool(string name, bool value) { if (Usable()) m_params[name] = value; }
        public bool GetBool(string name) => m_params.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) { if (Usable()) m_params[name] = value; }
        public int GetInteger(string name) => m_params.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { if (Usable()) m_params[name] = value; }
        public float GetFloat(string name) => m_params.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTrigger(string name) { if (Usable()) m_params[name] = true; }
        public void ResetTrigger(string name) { if (Usable()) m_params.Remove(name); }
        public void Play(string stateName) { if (Usable()) CurrentState = stateName; }
        public void Play(string stateName, int layer) => Play(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);

        internal override void EngineDisable()
        {
            m_params.Clear();
            CurrentState = null;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 1f;
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] Color m_BackGroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] Rect m_NormalizedViewPortRect = new Rect(0, 0, 1, 1);
        [SerializeField] float m_Depth;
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

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public Color backgroundColor { get => m_BackGroundColor; set => m_BackGroundColor = value; }
        public Rect rect { get => m_NormalizedViewPortRect; set => m_NormalizedViewPortRect = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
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
            return new Vector3(p.x + (v.x - 0.5f) * 2f * m_OrthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * m_OrthographicSize, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * m_OrthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * m_OrthographicSize) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(pixelWidth > 0 ? s.x / pixelWidth : 0, pixelHeight > 0 ? s.y / pixelHeight : 0, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>World-space box; empty while disabled or inactive, as Unity.</summary>
        public Bounds bounds => m_Enabled && m_go.activeInHierarchy ? WorldBounds() : new Bounds();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] Vector3 m_Center;
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }
        internal override Bounds WorldBounds()
        {
            Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
            return new Bounds(transform.TransformPoint(m_Center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}
