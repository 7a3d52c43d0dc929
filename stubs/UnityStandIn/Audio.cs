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
        bool m_Paused;
        float m_PausedAt;
        float m_OneShotEnd = float.NegativeInfinity;
        float? m_CreatedAt;
        bool m_AwakeDone;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        // Unity starts a playOnAwake source when its object wakes; the stand-in notes the moment of a copy
        // and otherwise starts it on the first look.
        void PlayOnAwake()
        {
            if (m_AwakeDone || !isActiveAndEnabled) return;
            m_AwakeDone = true;
            if (!playOnAwake || clip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_Start = m_CreatedAt ?? Time.time;
        }

        public bool isPlaying
        {
            get
            {
                PlayOnAwake();
                if (!isActiveAndEnabled) return false;
                if (Time.time < m_OneShotEnd) return true;
                if (!m_Playing || m_Paused || clip == null) return false;
                return loop || Time.time - m_Start < clip.length;
            }
        }

        public float time
        {
            get
            {
                PlayOnAwake();
                if (!m_Playing || clip == null) return 0f;
                float t = m_Paused ? m_PausedAt : Time.time - m_Start;
                if (loop && clip.length > 0) return t % clip.length;
                return Mathf.Min(t, clip.length);
            }
            set
            {
                if (m_Paused) m_PausedAt = value; else m_Start = Time.time - value;
            }
        }

        public void Play()
        {
            m_AwakeDone = true;
            m_Playing = true;
            m_Paused = false;
            m_Start = Time.time;
        }
        public void Stop()
        {
            m_AwakeDone = true;
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnd = float.NegativeInfinity;
        }
        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Time.time - m_Start;
            m_Paused = true;
        }
        public void UnPause()
        {
            if (!m_Paused) return;
            m_Start = Time.time - m_PausedAt;
            m_Paused = false;
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_AwakeDone = true;
            if (clip != null) m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.time + clip.length);
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            AudioSource s = (AudioSource)source;
            clip = s.clip;
            loop = s.loop;
            volume = s.volume;
            pitch = s.pitch;
            playOnAwake = s.playOnAwake;
            spatialBlend = s.spatialBlend;
            m_CreatedAt = Time.time;
        }
    }
}
