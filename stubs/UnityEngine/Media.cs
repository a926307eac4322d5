// A stand-in for the Unity engine: sound, animation and canvas components, remembered but not
// played or drawn. A played clip's name goes into Engine.playedClips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class Font : Object
    {
        public int lineHeight = 16;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; internal set; }

        public void Play()
        {
            if (volume > 0 && !mute && clip) Engine.playedClips.Add(clip.name);
            isPlaying = true;
            Engine.playing.Add(this);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // The last trigger set; nothing plays.
        internal string trigger;

        public void SetTrigger(string name) { trigger = name; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        internal override Object Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
