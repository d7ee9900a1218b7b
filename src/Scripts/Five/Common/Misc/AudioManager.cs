/*
 * Plays background music on one AudioSource with fades between tracks, and one-shot sound effects
 * on a second source, with separate mute controls for each. PlayMusic only queues a clip. Update
 * starts the next queued clip once no transition is running, and the coroutine clears
 * isMusicTransitioning only after its fade-in ends, so tracks switch one at a time in request
 * order. currentMusic is set once a track has faded in and decides whether the next track fades
 * the old one out first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Five
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioManager : Singleton<AudioManager>
    {
        const float MaxVolume = 0.5f;

        [SerializeField] AudioSource audioSource;
        [SerializeField] AudioSource sfxAudioSource;

        bool isMusicTransitioning;
        List<AudioClip> musicQueue;
        AudioClip currentMusic;

        protected override void Awake()
        {
            base.Awake();

            musicQueue = new List<AudioClip>();
        }

        public void PlayMusic(AudioClip music)
        {
            musicQueue.Add(music);
        }

        public void StopMusic()
        {
            // Stopping does not clear the queue, so clips queued later still play.
            audioSource.Stop();
        }

        IEnumerator PlayMusicCoroutine(AudioClip music)
        {
            isMusicTransitioning = true;

            if (currentMusic != null)
            {
                // Each frame removes a quarter of the current volume: from 1.0 it drops past 0.1
                // after nine frames (0.75^9 ≈ 0.075), then snaps to zero.
                while (audioSource.volume > 0.1f)
                {
                    audioSource.volume -= audioSource.volume * 0.25f;
                    yield return null;
                }
                audioSource.volume = 0;
            }

            audioSource.clip = music;
            audioSource.Play();

            // Each frame closes a quarter of the gap to 1: starting from 0, the volume passes 0.9
            // after nine frames, then snaps to 1.
            while (audioSource.volume < 0.9f)
            {
                audioSource.volume += (1.0f - audioSource.volume) * 0.25f;
                yield return null;
            }

            audioSource.volume = 1;
            currentMusic = music;
            isMusicTransitioning = false;
        }

        public void Play(AudioClip clip)
        {
            sfxAudioSource.PlayOneShot(clip);
        }

        public void Play(AudioClip clip, float volumeScale)
        {
            sfxAudioSource.PlayOneShot(clip, volumeScale);
        }

        public void MuteMusic()
        {
            audioSource.mute = true;
        }

        public void UnmuteMusic()
        {
            audioSource.mute = false;
        }

        public bool IsMusicMuted()
        {
            return audioSource.mute;
        }

        public void MuteSFX()
        {
            sfxAudioSource.mute = true;
        }

        public void UnmuteSFX()
        {
            sfxAudioSource.mute = false;
        }

        public bool IsSFXMuted()
        {
            return sfxAudioSource.mute;
        }

        private void Update()
        {
            if (musicQueue.Count > 0 && !isMusicTransitioning)
            {
                var music = musicQueue[0];
                // StartCoroutine runs the coroutine up to its first yield at once, so
                // isMusicTransitioning is already true before the next Update.
                StartCoroutine(PlayMusicCoroutine(music));
                musicQueue.RemoveAt(0);
            }
        }
    }
}
