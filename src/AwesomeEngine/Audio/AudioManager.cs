/*
 * Keeps a persisted sound on/off flag and turns it into the global listener volume, and plays
 * one-shot clips through the AudioSource on the same object. The flag is stored in PlayerPrefs
 * under "SoundEnabled" and defaults to on.
 */
using AwesomeEngine.Core.Managers;
using UnityEngine;

namespace AwesomeEngine.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioManager : Manager<AudioManager>
    {
        public AudioSource AudioSource { get; private set; }

        public bool SoundEnabled
        {
            get
            {
                return PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
            }

            set
            {
                SetSoundEnabled(value);
            }
        }

        public float Volume
        {
            get
            {
                return AudioListener.volume;
            }

            set
            {
                // Out-of-range values are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
                AudioListener.volume = Mathf.Clamp(value, 0, 1);
            }
        }

        public AudioClip soundButton;

        protected override void AwakeManager()
        {
            AudioSource = GetComponent<AudioSource>();
            // Only the flag is persisted, so each startup resets the volume to exactly 1 or 0,
            // whatever Volume was set to before.
            Volume = SoundEnabled ? 1f : 0f;
        }

        public void Play(AudioClip clip)
        {
            AudioSource.PlayOneShot(clip);
        }

        public void SetSoundEnabled(bool enabled)
        {
            PlayerPrefs.SetInt("SoundEnabled", enabled ? 1 : 0);
            Volume = enabled ? 1f : 0f;
        }
    }
}
