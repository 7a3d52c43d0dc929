// Stand-in for UnityEngine audio (AudioClip, AudioSource): Unity cannot be had here; nothing is heard,
// but a source plays for its clip's length in game time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        float m_Start;
        bool m_Playing;
        float? m_CreatedAt;
        bool m_AwakeDone;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        // Unity starts a playOnAwake source when its object wakes; the stand-in notes the moment of a copy
        // and otherwise starts it on the first look.
        void PlayOnAwake()
        {
            if (m_AwakeDone || !isActiveAndEnabled) return;
            m_AwakeDone = true;
            if (!playOnAwake || clip == null) return;
            m_Playing = true;
            m_Start = m_CreatedAt ?? Time.time;
        }

        public bool isPlaying
        {
            get
            {
                PlayOnAwake();
                if (!isActiveAndEnabled) return false;
                if (!m_Playing || clip == null) return false;
                return loop || Time.time - m_Start < clip.length;
            }
        }

        public void Play()
        {
            m_AwakeDone = true;
            m_Playing = true;
            m_Start = Time.time;
        }
        public void Stop()
        {
            m_AwakeDone = true;
            m_Playing = false;
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            AudioSource s = (AudioSource)source;
            clip = s.clip;
            loop = s.loop;
            volume = s.volume;
            playOnAwake = s.playOnAwake;
            m_CreatedAt = Time.time;
        }
    }
}
