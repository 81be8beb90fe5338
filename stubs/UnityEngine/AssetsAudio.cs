// Stands in for Unity: AudioClip, AudioSource, AudioListener, AudioLowPassFilter. Nothing is heard; sources keep their state.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        // A paused listener holds every source's time except those with ignoreListenerPause.
        public static bool pause;

        internal static void ResetState()
        {
            pause = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public float time;
        bool playing;

        // True from Play until Stop or Pause, or until a clip with a length runs out when not looping.
        public bool isPlaying { get { return playing; } }

        // Starts the clip from the beginning.
        public void Play()
        {
            time = 0f;
            playing = true;
        }

        public void Pause() { playing = false; }

        // Resumes from the time it was paused at.
        public void UnPause() { playing = true; }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        protected internal override void OnHostUpdate()
        {
            if (!playing || (AudioListener.pause && !ignoreListenerPause)) return;
            time += Time.deltaTime * System.Math.Abs(pitch);
            if (clip == null || clip.length <= 0f || time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}
