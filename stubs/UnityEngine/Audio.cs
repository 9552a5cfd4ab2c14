// Stand-in for the game engine: audio clips and sources hold their settings and play state; no
// sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public bool mute;
        public int priority = 128;
        bool playing, paused;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer group output; the project imports the namespace without using it further.
    /// </summary>
    public class AudioMixerGroup : Object
    {
    }
}
