// Stands in for UnityEngine.AudioSource and AudioClip: no sound is made; a clip counts as playing for its length (always, when looped).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float m_Start = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get
            {
                if (clip == null || float.IsNegativeInfinity(m_Start)) return false;
                float t = Time.time - m_Start;
                return t >= 0f && (loop || t < clip.length);
            }
        }

        public void PlayDelayed(float delay) { m_Start = Time.time + delay; }

        public void Stop() { m_Start = float.NegativeInfinity; }
    }
}
