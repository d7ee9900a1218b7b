// Stand-in for Unity's audio components: an AudioSource holds its clip, volume and mute state and counts what it
// plays (no sound device here); AudioListener is a marker.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>How many one-shots were played and were not muted (what a listener would have heard).</summary>
        public int heardOneShots { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored; a null clip is skipped without the error Unity logs.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
            if (!mute && clip != null) heardOneShots++;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
