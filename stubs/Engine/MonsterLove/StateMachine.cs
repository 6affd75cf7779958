// Stand-in for MonsterLove StateMachine (MonsterLove.StateMachine.StateMachine<T>): an enum state machine
// that calls the owner's <State>_Enter / <State>_Exit methods by name (IEnumerator ones run as coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public enum StateTransition { Safe, Overwrite }

    public class StateMachine<T> where T : struct, IConvertible
    {
        private readonly MonoBehaviour component;
        private readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private bool hasState;
        private T current;
        private T last;
        private T destination;
        private bool inTransition;
        private Coroutine transition;
        private bool hasQueued;
        private T queued;

        public event Action<T> Changed;

        private StateMachine(MonoBehaviour component)
        {
            if (!typeof(T).IsEnum) throw new ArgumentException("Supplied generic type is not an enum: " + typeof(T).Name);
            this.component = component;
            foreach (var name in Enum.GetNames(typeof(T)))
            {
                // Only <State>_Enter and <State>_Exit are looked up. A <State>_Update,
                // _LateUpdate, _FixedUpdate or _Finally method is never run here, although
                // MonsterLove's machine also calls these.
                foreach (var suffix in new[] { "_Enter", "_Exit" })
                {
                    var m = Find(component.GetType(), name + suffix);
                    if (m != null) methods[name + suffix] = m;
                }
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        public static StateMachine<T> Initialize(MonoBehaviour component) { return new StateMachine<T>(component); }

        /// <summary>Makes the machine and enters the start state at once.</summary>
        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            var fsm = new StateMachine<T>(component);
            fsm.ChangeState(startState);
            return fsm;
        }

        public T State { get { return current; } }
        /// <summary>The state before the current one (the enum's default before any change).</summary>
        public T LastState { get { return last; } }
        /// <summary>Where a change is going (readable in an _Exit); the current state otherwise.</summary>
        public T NextState { get { return inTransition ? destination : current; } }
        public bool IsInTransition { get { return inTransition; } }
        public MonoBehaviour Component { get { return component; } }

        public void ChangeState(T newState) { ChangeState(newState, StateTransition.Safe); }

        /// <summary>
        /// Runs the old state's _Exit, then the new one's _Enter; changing to the current state does nothing.
        /// While a coroutine _Exit runs, a Safe change waits for it and an Overwrite change cuts it short.
        /// </summary>
        public void ChangeState(T newState, StateTransition transitionType)
        {
            if (hasState && EqualityComparer<T>.Default.Equals(current, newState) && !inTransition) return;
            if (transition != null)
            {
                if (transitionType == StateTransition.Safe)
                {
                    hasQueued = true;
                    queued = newState;
                    return;
                }
                component.StopCoroutine(transition);
                transition = null;
            }
            destination = newState;
            inTransition = true;
            var exit = hasState ? Call(current, "_Exit") : null;
            if (exit is IEnumerator routine && component.isActiveAndEnabled)
            {
                transition = component.StartCoroutine(ExitThenEnter(routine, newState));
                return;
            }
            Enter(newState);
        }

        private IEnumerator ExitThenEnter(IEnumerator exit, T newState)
        {
            yield return exit;
            transition = null;
            Enter(newState);
            if (hasQueued)
            {
                hasQueued = false;
                ChangeState(queued);
            }
        }

        private void Enter(T newState)
        {
            if (hasState) last = current;
            current = newState;
            hasState = true;
            inTransition = false;
            var enter = Call(newState, "_Enter");
            if (enter is IEnumerator routine && component.isActiveAndEnabled) component.StartCoroutine(routine);
            if (Changed != null) Changed(newState);
        }

        private object Call(T state, string suffix)
        {
            MethodInfo m;
            if (!methods.TryGetValue(state + suffix, out m)) return null;
            try
            {
                return m.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                return null;
            }
        }
    }
}
