// Stand-in for UnityEngine.Animator and its state-machine types: no controller graph; it keeps its parameters and
// the current state of each layer, which changes on Play, runs the state-machine behaviours and advances over frame time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal int nameHash, pathHash, tag;
        internal float len, normalized;

        public bool IsName(string name) => Animator.StringToHash(name) == nameHash || Animator.StringToHash(name) == pathHash;
        public int shortNameHash => nameHash;
        public int tagHash => tag;
        public float length => len;
        public float normalizedTime => normalized;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] _clips = new AnimationClip[0];

        public RuntimeAnimatorController() { }
        /// <summary>Stand-in only: a controller holding the given clips (a state named as a clip takes its length).</summary>
        public RuntimeAnimatorController(string name, params AnimationClip[] clips) { this.name = name; _clips = clips ?? new AnimationClip[0]; }

        public AnimationClip[] animationClips => _clips.ToArray();
        internal AnimationClip Find(string clipName) => _clips.FirstOrDefault(c => c != null && c.name == clipName);
    }

    public class Animator : Behaviour
    {
        [Serializable]
        class StateDef { public string name, tag; public float length = 1f; }

        [Serializable]
        class Attached { public string state; public StateMachineBehaviour behaviour; }

        class Layer
        {
            public string state, pending;
            public float time, pendingTime;
            public bool hasPending, entered;
        }

        static readonly List<Animator> _all = new List<Animator>();
        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();

        static Animator()
        {
            EngineHost.AfterUpdate += Tick;
            EngineHost.OnReset += () => _all.Clear();
        }

        List<StateDef> _states = new List<StateDef>();
        List<Attached> _attached = new List<Attached>();
        [NonSerialized] readonly List<StateMachineBehaviour> _instances = new List<StateMachineBehaviour>();
        [NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<int, int> _triggerCounts = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, Layer> _layers = new Dictionary<int, Layer>();

        /// <summary>Stand-in only: the state that layer 0 enters when the animator first runs (null: none).</summary>
        public string defaultState;

        public Animator() { _all.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            var crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            var hash = (int)~crc;
            lock (_names) _names[hash] = name;
            return hash;
        }

        internal static string NameOf(int hash) { lock (_names) return _names.TryGetValue(hash, out var n) ? n : null; }

        // ---- parameters ----

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            // No transitions exist here, so nothing consumes a trigger: it stays true until
            // ResetTrigger, whereas Unity clears it when a transition uses it.
            _bools[id] = true;
            _triggerCounts[id] = (_triggerCounts.TryGetValue(id, out var n) ? n : 0) + 1;
        }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _bools[id] = false;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        /// <summary>
        /// These setters and getters accept any name or hash, as no parameters are declared; Unity
        /// warns that a parameter does not exist, while here an unset one reads back as 0 or false.
        /// </summary>
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) && v;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => _ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : 0;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;

        /// <summary>Stand-in only: whether the trigger is set now (set and neither reset nor consumed).</summary>
        public bool IsTriggerSet(string name) => GetBool(name);
        /// <summary>Stand-in only: how many times SetTrigger was called for the trigger.</summary>
        public int TriggerSetCount(string name) => _triggerCounts.TryGetValue(StringToHash(name), out var n) ? n : 0;

        // ---- states ----

        /// <summary>Stand-in only: gives a state its length in seconds (else a controller clip of its name gives it, else 1) and its tag.</summary>
        public void DefineState(string stateName, float length, string tag = null)
        {
            _states.RemoveAll(s => s.name == stateName);
            _states.Add(new StateDef { name = stateName, length = length, tag = tag });
        }

        /// <summary>Stand-in only: attaches a behaviour to a state (null: to every state), as the controller would hold it.</summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            Instances();
            _attached.Add(new Attached { state = stateName, behaviour = behaviour });
            _instances.Add(behaviour);
        }

        /// <summary>Stand-in only: the name of the state a layer is in (null: none yet).</summary>
        public string CurrentState(int layer = 0) => _layers.TryGetValue(layer, out var l) ? l.state : null;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A state counts as found if its name was ever hashed by StringToHash, even with no
            // definition or clip, so Play rarely fails here, while Unity only accepts states in
            // the controller.
            var name = NameOf(stateNameHash);
            if (name == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            var l = LayerAt(layer < 0 ? 0 : layer);
            if (l.state == name && !l.hasPending && float.IsNegativeInfinity(normalizedTime)) return;
            l.pending = name;
            l.pendingTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            l.hasPending = true;
        }

        /// <summary>
        /// Before a layer has entered a state, or for a layer never played, this gives a default
        /// info with zero hashes and length, unlike Unity, which reports the controller's current
        /// state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            _layers.TryGetValue(layerIndex, out var l) && l.state != null ? Info(l.state, layerIndex, l.time) : default;

        public T GetBehaviour<T>() where T : StateMachineBehaviour => Instances().OfType<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => Instances().OfType<T>().Distinct().ToArray();

        List<StateMachineBehaviour> Instances()
        {
            while (_instances.Count < _attached.Count)
            {
                var template = _attached[_instances.Count].behaviour;
                _instances.Add(template == null ? null : Instantiate(template));
            }
            return _instances;
        }

        Layer LayerAt(int index)
        {
            if (!_layers.TryGetValue(index, out var l)) _layers[index] = l = new Layer();
            return l;
        }

        StateDef Def(string state) => _states.FirstOrDefault(s => s.name == state);

        float LengthOf(string state)
        {
            var def = Def(state);
            if (def != null) return def.length;
            var clip = runtimeAnimatorController?.Find(state);
            return clip != null ? clip.length : 1f;
        }

        AnimatorStateInfo Info(string state, int layer, float time) => new AnimatorStateInfo
        {
            nameHash = StringToHash(state),
            pathHash = StringToHash((layer == 0 ? "Base Layer" : "Layer " + layer) + "." + state),
            tag = StringToHash(Def(state)?.tag ?? ""),
            len = LengthOf(state),
            normalized = time
        };

        IEnumerable<StateMachineBehaviour> BehavioursOf(string state)
        {
            var list = Instances();
            for (var i = 0; i < _attached.Count && i < list.Count; i++)
                if (list[i] != null && (_attached[i].state == null || _attached[i].state == state)) yield return list[i];
        }

        void Call(string state, int layer, float time, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            foreach (var b in BehavioursOf(state).ToList())
            {
                try { call(b, Info(state, layer, time)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Tick(float dt)
        {
            _all.RemoveAll(a => a.destroyed);
            // AnimatePhysics is stepped here like Normal, once per frame with scaled time, while
            // Unity advances it with the physics step.
            foreach (var a in _all.ToList())
                if (!a.destroyed && a.isActiveAndEnabled) a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt);
        }

        void Advance(float dt)
        {
            if (defaultState != null && !_layers.ContainsKey(0)) Play(defaultState, 0, 0f);
            foreach (var pair in _layers.ToList())
            {
                if (destroyed || !isActiveAndEnabled) return;
                var index = pair.Key;
                var l = pair.Value;
                if (l.hasPending)
                {
                    l.hasPending = false;
                    if (l.state != null && l.entered) Call(l.state, index, l.time, (b, info) => b.OnStateExit(this, info, index));
                    l.state = l.pending;
                    l.time = l.pendingTime;
                    l.entered = true;
                    Call(l.state, index, l.time, (b, info) => b.OnStateEnter(this, info, index));
                    continue;
                }
                if (l.state == null) continue;
                var length = LengthOf(l.state);
                // There is no Animator.speed or state speed and no exit time: normalized time
                // grows by dt / length, e.g. 0.5 per second for a 2-second state, and keeps rising
                // past 1.
                l.time += length > 0f ? dt / length : 1f;
                Call(l.state, index, l.time, (b, info) => b.OnStateUpdate(this, info, index));
            }
        }
    }
}
