// Stand-in for Unity's AudioSource, AudioClip and AudioListener: only the members this project calls (not Unity's
// code). No sound: a played clip is logged by name.
namespace UnityEngine
{
    // The host makes a clip with new AudioClip(name, length in seconds).
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Played(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Played(clip);
        }

        static void Played(AudioClip clip)
        {
            if (clip != null)
            {
                Debug.Log("Audio: " + clip.name);
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
