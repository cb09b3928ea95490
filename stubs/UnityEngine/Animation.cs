// Stand-in for the legacy Animation component, AnimationState, AnimationCurve, Keyframe and WrapMode: a state's time
// advances with scaled frame time and a clip that does not loop stops after its length; nothing is sampled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationState
    {
        internal AnimationClip clip;
        internal float time;
        internal bool enabled;

        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal bool Loops => clip != null && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || clip.wrapMode == WrapMode.ClampForever);
    }

    /// <summary>
    /// Unlike Unity's Animation, clips here move nothing and there is no blending, crossfading or
    /// queued playback; only each state's time and enabled flag change.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        [Serializable]
        class Named { public string name; public AnimationClip clip; }

        static readonly List<Animation> _all = new List<Animation>();

        static Animation()
        {
            EngineHost.AfterUpdate += Tick;
            EngineHost.ComponentRefreshed += c => (c as Animation)?.Sync();
            EngineHost.OnReset += () => _all.Clear();
        }

        List<Named> _clips = new List<Named>();
        [NonSerialized] readonly List<AnimationState> _states = new List<AnimationState>();
        [NonSerialized] bool _running;

        public Animation() { _all.Add(this); }

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying => States().Any(s => s.enabled);

        public AnimationState this[string name] => States().FirstOrDefault(s => s.name == name);

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public AnimationClip GetClip(string name) => this[name]?.clip;

        /// <summary>Adds a clip under the given name (Unity's AddClip; also how a test gives the component its clips).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            _clips.RemoveAll(c => c.name == newName);
            _clips.Add(new Named { name = newName, clip = clip });
            var state = this[newName];
            if (state != null) state.clip = clip;
        }

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (!isActiveAndEnabled) return false;
            foreach (var s in States())
                if (s != state) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (var s in States()) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        public IEnumerator GetEnumerator() => States().ToList().GetEnumerator();

        List<AnimationState> States()
        {
            foreach (var c in _clips)
                if (!_states.Any(s => s.name == c.name)) _states.Add(new AnimationState(c.name, c.clip));
            if (clip != null && !_states.Any(s => s.name == clip.name)) _states.Add(new AnimationState(clip.name, clip));
            return _states;
        }

        void Sync()
        {
            var running = isActiveAndEnabled;
            if (running == _running) return;
            _running = running;
            if (running && playAutomatically && clip != null)
            {
                Stop();
                Play(clip.name);
            }
        }

        static void Tick(float dt)
        {
            _all.RemoveAll(a => a.destroyed);
            foreach (var a in _all.ToList())
            {
                if (a.destroyed || !a.isActiveAndEnabled) continue;
                foreach (var s in a.States().Where(s => s.enabled).ToList())
                {
                    var step = dt * s.speed;
                    s.time += step;
                    // Looping is read from the clip's wrap mode only, as these states have no
                    // wrapMode of their own; a state that runs off its end is rewound to 0 and
                    // disabled, as Unity does for WrapMode.Once.
                    if (s.Loops || step == 0f) continue;
                    if (step > 0f ? s.time >= s.length : s.time <= 0f) { s.enabled = false; s.time = 0f; }
                }
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Curve.ToArray();
            set => m_Curve = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList();
        }
        public int length => m_Curve.Count;
        public Keyframe this[int index] => m_Curve[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Curve.Any(k => k.time == key.time)) return -1;
            var index = m_Curve.Count(k => k.time < key.time);
            m_Curve.Insert(index, key);
            return index;
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Count == 0) return 0f;
            // Outside the keys this curve always holds the first or last value: it has no
            // preWrapMode or postWrapMode, so unlike Unity it can never loop or ping-pong there.
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            var last = m_Curve[m_Curve.Count - 1];
            if (time >= last.time) return last.value;
            var i = 1;
            while (m_Curve[i].time < time) i++;
            var a = m_Curve[i - 1];
            var b = m_Curve[i];
            var dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            var s = (time - a.time) / dt;
            var s2 = s * s;
            var s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            var tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, tangent, tangent), new Keyframe(timeEnd, valueEnd, tangent, tangent));
        }
    }
}
