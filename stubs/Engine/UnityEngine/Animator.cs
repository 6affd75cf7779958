// Stand-in for the Unity engine's Animator and animation assets (RuntimeAnimatorController): the Animator
// records its parameters and runs the states of a controller that the scene builder fills, sending the
// states' animation events; it advances on the frame loop while active and enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>
    /// The stand-in for an animator controller asset: a list of states. Build it in a chain, e.g.
    /// <c>new RuntimeAnimatorController().State("Idle", isDefault: true).State("Show", trigger: "Show", length: 0.5f, next: "Idle").Event(0.5f, "OnShown")</c>.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class AnimEvent
        {
            public float time;
            public string function;
            public object argument;
            /// <summary>Stands in for animated properties (objects switched on, colours...): called with the Animator's object.</summary>
            public Action<GameObject> action;
        }

        [Serializable]
        public class AnimState
        {
            public string name;
            /// <summary>Entered (from any state, or only at the end of <see cref="from"/>) when this trigger is set; it is used up.</summary>
            public string trigger;
            /// <summary>Entered when this bool turns true (from any state), or is true at the end of <see cref="from"/>.</summary>
            public string whenTrue;
            /// <summary>Entered when this bool turns false, or is false at the end of <see cref="from"/>.</summary>
            public string whenFalse;
            /// <summary>When set, the conditions are checked only as that state ends (a transition with exit time).</summary>
            public string from;
            public float length = 1f;
            /// <summary>Entered when this state ends (unless a state <see cref="from"/> this one is entered instead).</summary>
            public string next;
            public bool loop;
            public bool isDefault;
            /// <summary>A float parameter multiplying this state's speed.</summary>
            public string speed;
            public List<AnimEvent> events = new List<AnimEvent>();
            internal int Hash { get { return Animator.StringToHash(name); } }
        }

        [SerializeField] private List<AnimState> m_States = new List<AnimState>();

        public RuntimeAnimatorController() { }
        public RuntimeAnimatorController(string name) { this.name = name; }

        public List<AnimState> states { get { return m_States; } }

        /// <summary>Adds a state; the Event and Call that follow belong to it.</summary>
        public RuntimeAnimatorController State(string name, string trigger = null, float length = 1f, string next = null,
            bool isDefault = false, bool loop = false, string whenTrue = null, string whenFalse = null, string from = null, string speed = null)
        {
            m_States.Add(new AnimState
            {
                name = name, trigger = trigger, length = length, next = next, isDefault = isDefault, loop = loop,
                whenTrue = whenTrue, whenFalse = whenFalse, from = from, speed = speed
            });
            return this;
        }

        /// <summary>An animation event of the last state: SendMessage(function, argument) to the Animator's object at that time.</summary>
        public RuntimeAnimatorController Event(float time, string function, object argument = null)
        {
            LastState().events.Add(new AnimEvent { time = time, function = function, argument = argument });
            return this;
        }

        /// <summary>What the last state's clip animates at that time (objects switched on or off, values), as code.</summary>
        public RuntimeAnimatorController Call(float time, Action<GameObject> action)
        {
            LastState().events.Add(new AnimEvent { time = time, action = action });
            return this;
        }

        private AnimState LastState()
        {
            if (m_States.Count == 0) throw new InvalidOperationException("Add a State before its events.");
            return m_States[m_States.Count - 1];
        }

        internal AnimState Find(int hash) { return m_States.FirstOrDefault(s => s.Hash == hash || Animator.StringToHash("Base Layer." + s.name) == hash); }
        internal AnimState Find(string name) { return name == null ? null : m_States.FirstOrDefault(s => s.name == name); }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time, m_Length, m_Speed, m_SpeedMultiplier;
        internal bool m_Loop;

        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
        public bool IsTag(string tag) { return false; }
        public int shortNameHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); } }
        public int fullPathHash { get { return m_Name == null ? 0 : Animator.StringToHash("Base Layer." + m_Name); } }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return 0; } }
        /// <summary>Time in the state over its length (above 1 once it has run to its end; counts loops).</summary>
        public float normalizedTime { get { return m_Length > 0 ? m_Time / m_Length : 1f; } }
        public float length { get { return m_Length; } }
        public bool loop { get { return m_Loop; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return m_SpeedMultiplier; } }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode;
        [SerializeField] private AnimatorCullingMode m_CullingMode;
        [SerializeField] private bool m_ApplyRootMotion;

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly List<int> triggers = new List<int>();
        /// <summary>Bools that changed and wait for a state entered on their change.</summary>
        private readonly HashSet<int> boolChanges = new HashSet<int>();
        private RuntimeAnimatorController.AnimState current;
        private float stateTime;
        private bool fresh;
        private readonly List<string> triggerLog = new List<string>();

        private static readonly List<Animator> running = new List<Animator>();

        static Animator()
        {
            World.frameHooks.Add(RunAll);
            World.resetHooks.Add(running.Clear);
        }

        private static void RunAll()
        {
            foreach (var a in running.ToArray())
            {
                if (!a.isActiveAndEnabled) continue;
                a.Advance((a.m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * a.m_Speed);
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                m_Controller = value; current = null; stateTime = 0;
            }
        }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public bool isInitialized { get { return m_Controller != null && isActiveAndEnabled; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        /// <summary>Stand-in only, for the host and tests: every trigger name set, in order.</summary>
        public IList<string> setTriggers { get { return triggerLog; } }

        /// <summary>Unity's parameter and state hash: CRC-32 of the UTF-8 name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>Parameters are not set while the object is inactive (Unity warns that no controller plays).</summary>
        private bool Live { get { return owner != null && owner.activeInHierarchy; } }

        public void SetTrigger(string name) { if (Live) triggerLog.Add(name); SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { if (Live && !triggers.Contains(id)) triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            if (!Live) return;
            if (GetBool(id) != value) boolChanges.Add(id);
            bools[id] = value;
        }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        /// <summary>A bool's value, or for a trigger whether it is set and not yet used.</summary>
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) ? v : triggers.Contains(id); }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { if (Live) floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { if (Live) ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }

        /// <summary>Goes to the state at once (at normalizedTime of it, from the start when not given).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = m_Controller == null ? null : m_Controller.Find(stateNameHash);
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            Enter(s);
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = Math.Max(0f, normalizedTime) * s.length;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo { m_Speed = 1f, m_SpeedMultiplier = 1f };
            return new AnimatorStateInfo
            {
                m_Name = current.name, m_Time = stateTime, m_Length = current.length, m_Loop = current.loop,
                m_Speed = 1f, m_SpeedMultiplier = current.speed == null ? 1f : GetFloat(current.speed)
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        /// <summary>Back to the default state with the parameters cleared.</summary>
        public void Rebind()
        {
            floats.Clear(); ints.Clear(); bools.Clear(); triggers.Clear(); boolChanges.Clear();
            current = null; stateTime = 0;
        }

        /// <summary>Advances the animator by deltaTime (scaled by speed, as the frame loop does).</summary>
        public void Update(float deltaTime) { Advance(deltaTime * m_Speed); }

        internal override void EngineEnable() { if (!running.Contains(this)) running.Add(this); }

        internal override void EngineDisable()
        {
            running.Remove(this);
            // Disabling the component pauses it; deactivating its object resets it, as in Unity.
            if (enabled && !keepAnimatorControllerStateOnDisable) Rebind();
        }

        internal override void EngineDestroy() { running.Remove(this); }

        private void Enter(RuntimeAnimatorController.AnimState state)
        {
            current = state;
            stateTime = 0;
            fresh = true;
        }

        private bool Holds(RuntimeAnimatorController.AnimState s, bool atEnd)
        {
            if (s.trigger != null && triggers.Contains(StringToHash(s.trigger))) return true;
            if (s.whenTrue != null && GetBool(s.whenTrue) && (atEnd || boolChanges.Contains(StringToHash(s.whenTrue)))) return true;
            return s.whenFalse != null && !GetBool(s.whenFalse) && (atEnd || boolChanges.Contains(StringToHash(s.whenFalse)));
        }

        /// <summary>Enters the first state whose condition holds, using up its trigger.</summary>
        private bool Transition(IEnumerable<RuntimeAnimatorController.AnimState> candidates, bool atEnd)
        {
            var s = candidates.FirstOrDefault(c => Holds(c, atEnd));
            if (s == null) return false;
            if (s.trigger != null) triggers.Remove(StringToHash(s.trigger));
            if (s.whenTrue != null) boolChanges.Remove(StringToHash(s.whenTrue));
            if (s.whenFalse != null) boolChanges.Remove(StringToHash(s.whenFalse));
            Enter(s);
            return true;
        }

        private void Advance(float dt)
        {
            if (m_Controller == null || destroyed) return;
            var states = m_Controller.states;
            if (current == null)
            {
                var d = states.FirstOrDefault(s => s.isDefault);
                if (d != null) Enter(d);
            }
            Transition(states.Where(s => s.from == null), false);
            boolChanges.Clear();
            if (current == null) return;

            var time = stateTime + dt * (current.speed == null ? 1f : GetFloat(current.speed));
            for (var guard = 0; guard < 100 && current != null && !destroyed; guard++)
            {
                var s = current;
                var ends = time >= s.length;
                Fire(s, stateTime, ends ? s.length : time, fresh);
                fresh = false;
                if (current != s) return; // an event moved the animator
                if (!ends) { stateTime = time; return; }
                var rest = time - s.length;
                if (Transition(states.Where(c => c.from == s.name), true) || TryEnter(m_Controller.Find(s.next)))
                {
                    time = rest;
                    continue;
                }
                if (!s.loop || s.length <= 0) { stateTime = time; return; } // stays at its end
                stateTime = 0; fresh = true; time = rest;
            }
        }

        private bool TryEnter(RuntimeAnimatorController.AnimState state)
        {
            if (state == null) return false;
            Enter(state);
            return true;
        }

        /// <summary>Sends the events in (from, to], or [from, to] on entering.</summary>
        private void Fire(RuntimeAnimatorController.AnimState s, float from, float to, bool inclusive)
        {
            foreach (var e in s.events.Where(e => (inclusive ? e.time >= from : e.time > from) && e.time <= to).OrderBy(e => e.time).ToArray())
            {
                if (!isActiveAndEnabled || current != s) return;
                if (e.action != null) e.action(owner);
                else owner.SendMessage(e.function, e.argument, SendMessageOptions.RequireReceiver);
            }
        }
    }
}
