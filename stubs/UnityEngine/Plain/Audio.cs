// Stand-in for UnityEngine's AudioSource and AudioClip (Unity engine): plain, a source keeps its clip, volume, mute and play
// state, sounds nothing, and counts as playing until its clip's length has passed in game time, or until stopped when it loops.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        internal float clipLength;

        AudioClip()
        {
        }

        public float length
        {
            get { return clipLength; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, clipLength = (float)lengthSamples / frequency };
        }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool loop;

        bool playing;
        bool paused;
        // Game time at which the clip started (later than now while a PlayDelayed waits); while paused, the time played so far.
        float startTime;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || Time.fixedTime - startTime < clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            paused = false;
            startTime = Time.fixedTime + delay;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                paused = true;
                startTime = Time.fixedTime - startTime;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startTime = Time.fixedTime - startTime;
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }
    }
}
