// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState, AnimationClip, Animator.
// No curves are loaded (no art ships): a clip is a name, a length and a wrap mode, and a playing state's
// time runs with game time (Time.time) times its speed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        readonly Animation owner;
        bool m_Enabled;
        float baseTime, stamp, m_Speed = 1f;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner; this.clip = clip; this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; }
        public string name { get; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;

        WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
        internal bool Loops => Mode == WrapMode.Loop || Mode == WrapMode.PingPong || Mode == WrapMode.ClampForever;

        // A state that plays once stops and goes back to the start when its time passes the clip length.
        void Advance()
        {
            float now = Time.time;
            if (m_Enabled && now != stamp) { baseTime += (now - stamp) * m_Speed; stamp = now; }
            else stamp = now;
            if (m_Enabled && !Loops && (m_Speed >= 0f ? baseTime >= length : baseTime <= 0f))
            {
                m_Enabled = false; baseTime = 0f; weight = 0f;
            }
        }

        public bool enabled { get { Advance(); return m_Enabled; } set { Advance(); m_Enabled = value; } }
        public float speed { get { return m_Speed; } set { Advance(); m_Speed = value; } }
        public float time { get { Advance(); return baseTime; } set { Advance(); baseTime = value; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

        internal void Start() { Advance(); baseTime = 0f; m_Enabled = true; weight = 1f; }
        internal void Halt() { Advance(); m_Enabled = false; baseTime = 0f; weight = 0f; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        // The clips and their names are the component's data (a copy of the object gets them);
        // the states are made from them per component.
        List<AnimationClip> clips = new List<AnimationClip>();
        List<string> clipNames = new List<string>();
        [NonSerialized] List<AnimationState> states;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }

        List<AnimationState> States
        {
            get
            {
                if (clips == null) { clips = new List<AnimationClip>(); clipNames = new List<string>(); }
                if (states == null || states.Count != clipNames.Count)
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < clipNames.Count; i++) states.Add(new AnimationState(this, clips[i], clipNames[i]));
                }
                return states;
            }
        }

        public AnimationState this[string name] => States.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("clip");
            var list = States;
            int i = clipNames.IndexOf(newName);
            if (i >= 0) { clips.RemoveAt(i); clipNames.RemoveAt(i); list.RemoveAt(i); }
            clips.Add(clip); clipNames.Add(newName);
            list.Add(new AnimationState(this, clip, newName));
        }
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool isPlaying
        {
            get { foreach (var s in States) if (s.enabled) return true; return false; }
        }

        // Plays the default clip; a default clip not added as a state gets a state of its own name.
        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in States) if (s != state && s.layer == state.layer) s.Halt();
            state.Start();
            return true;
        }

        // No blending exists; the cross-fade ends the other states of the layer at once.
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);

        public void Stop() { foreach (var s in States) s.Halt(); }
        public void Stop(string name) => this[name]?.Halt();

        // Applies the states' current times to the object; with no curves loaded there is nothing to write.
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
    }
}
