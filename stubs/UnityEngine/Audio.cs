// Stand-in of the Unity engine: silent audio (clips know their length, sources only keep time).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { _name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] float end = -1f;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public float spatialBlend { get; set; }
        /// <summary>
        /// Pitch is ignored here. In Unity, pitch changes how long playback lasts.
        /// </summary>
        public bool isPlaying { get { return Time.realtimeSinceStartup < end; } }

        public void Play()
        {
            end = clip != null ? Time.realtimeSinceStartup + clip.length : -1f;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
