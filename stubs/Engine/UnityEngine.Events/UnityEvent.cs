// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with listeners added in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Always 0, since listeners set in the Inspector are not kept; Unity's counts them.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }

        /// <summary>A copy whose listeners pass through map (Instantiate re-points them into the copy).</summary>
        internal UnityEventBase CloneWith(Func<Delegate, Delegate> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var l in listeners) copy.listeners.Add(map(l));
            return copy;
        }

        protected void Call(Action<Delegate> invoke)
        {
            foreach (var l in listeners.ToArray()) invoke(l);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// List.Remove drops only the first copy of call, while Unity's RemoveListener drops every
        /// matching one.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { Call(l => ((UnityAction)l)()); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { Call(l => ((UnityAction<T0>)l)(arg0)); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(l => ((UnityAction<T0, T1>)l)(arg0, arg1)); }
    }
}
