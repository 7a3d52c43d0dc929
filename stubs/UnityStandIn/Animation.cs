// Stand-in for UnityEngine animation (Animator, Animation): Unity cannot be had here; nothing moves,
// but parameters, states and clip names behave as the scripts wait on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2, ClampForever = 8 }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    // The current clip on any layer is "{s}Swim" while the bool isSwimming is true, for 1 s after a
    // SetTrigger a one-shot clip named after that trigger, else "{i}Idle{c}" (an idle in which a
    // student can catch the player looking, as its "{c}" tail tells StudentAnimationCallbacks).
    public class Animator : Behaviour
    {
        public const float Trigger_Clip_Length = 1f;

        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        string m_Trigger;
        float m_TriggerTime;
        int m_TriggerFrame = -1;

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }

        public void SetTrigger(string name)
        {
            m_Trigger = name;
            m_TriggerTime = Time.time;
            m_TriggerFrame = Time.frameCount;
        }

        // As in Unity, resetting only cancels a trigger the animator has not yet taken (set this frame).
        public void ResetTrigger(string name)
        {
            if (m_Trigger == name && m_TriggerFrame == Time.frameCount) m_Trigger = null;
        }

        public string Current_Clip_Name
        {
            get
            {
                if (GetBool("isSwimming")) return "{s}Swim";
                if (m_Trigger != null && Time.time - m_TriggerTime < Trigger_Clip_Length) return m_Trigger;
                return "{i}Idle{c}";
            }
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string n = Current_Clip_Name;
            if (!m_Clips.TryGetValue(n, out AnimationClip clip))
                m_Clips[n] = clip = new AnimationClip { name = n };
            return new[] { new AnimatorClipInfo { clip = clip } };
        }
    }

    public class AnimationState
    {
        float m_Time;
        float m_Since;
        bool m_Enabled;

        public string name { get; internal set; }
        public float length { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; }

        float Now { get { return m_Enabled ? m_Time + (Time.time - m_Since) : m_Time; } }
        void Freeze() { m_Time = Now; m_Since = Time.time; }

        public bool enabled { get { return m_Enabled; } set { Freeze(); m_Enabled = value; } }
        public float time { get { return Now; } set { m_Time = value; m_Since = Time.time; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }

        internal bool Playing
        {
            get { return m_Enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever || time < length); }
        }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }

        // For the host: adds a state as a clip in the component's list would.
        public AnimationState AddState(string name, float length)
        {
            AnimationState s = this[name];
            if (s == null) m_States.Add(s = new AnimationState { name = name });
            s.length = length;
            return s;
        }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

        public bool Play(string name)
        {
            AnimationState target = this[name];
            if (target == null)
            {
                Console.Error.WriteLine("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_States)
                if (s != target && s.layer == target.layer) { s.enabled = false; s.time = 0; }
            if (!target.Playing) { target.time = 0; target.enabled = true; }
            target.weight = 1f;
            return true;
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            foreach (AnimationState s in ((Animation)source).m_States)
            {
                AnimationState n = AddState(s.name, s.length);
                n.layer = s.layer;
                n.wrapMode = s.wrapMode;
            }
        }
    }
}
