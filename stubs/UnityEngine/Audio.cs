// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): settings are held, nothing sounds, and a
// source is never playing (a sound ends as soon as it starts).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_AudioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_MaxDistance = 500f;
        [SerializeField] private bool m_Loop;

        public AudioClip clip
        {
            get { return m_AudioClip; }
            set { m_AudioClip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
