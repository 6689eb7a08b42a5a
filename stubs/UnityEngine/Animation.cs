// Stand-in for Unity's Animation, AnimationClip, AnimationState, WrapMode and ParticleSystem: only the members this
// project calls (not Unity's code). Clips carry only a length: nothing is animated; a state's time runs with
// Time.time while it plays and is worked out when asked.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    // The host makes a clip with new AnimationClip(name, length in seconds).
    public class AnimationClip : Object
    {
        public WrapMode wrapMode;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AnimationState
    {
        float timeAtStart;
        float startedAt;
        float speedValue = 1f;
        bool playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public WrapMode wrapMode { get { return clip.wrapMode; } }

        public float speed
        {
            set
            {
                Restart(time);
                speedValue = value;
            }
        }

        public float time
        {
            get { return playing ? timeAtStart + (Time.time - startedAt) * speedValue : timeAtStart; }
            set { Restart(value); }
        }

        internal bool isPlaying
        {
            get
            {
                Expire();
                return playing;
            }
        }

        // A clip that does not loop stops (and rewinds) when its time runs past either end.
        void Expire()
        {
            if (playing && (wrapMode == WrapMode.Default || wrapMode == WrapMode.Once))
            {
                float t = time;
                if (t > length || t < 0f)
                {
                    playing = false;
                    timeAtStart = 0f;
                }
            }
        }

        void Restart(float at)
        {
            timeAtStart = at;
            startedAt = Time.time;
        }

        internal void Play()
        {
            Expire();
            Restart(time);
            playing = true;
        }

        internal void Stop()
        {
            playing = false;
            timeAtStart = 0f;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;

        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(newName, clip));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        // The default clip (added under its name if it is not there yet).
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (this[clip.name] == null)
            {
                AddClip(clip, clip.name);
            }
            return Play(clip.name);
        }

        // Stops the others and plays the named state from where its time is.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in states)
            {
                if (other != state)
                {
                    other.Stop();
                }
            }
            state.Play();
            return true;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.isPlaying;
        }

        public bool isPlaying { get { return states.Exists(s => s.isPlaying); } }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.isPlaying = true;
            }
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }
    }
}
