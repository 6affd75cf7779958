// Stand-in for the Unity engine: coroutines and their yield instructions, run on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Yielding this resumes on the next ordinary frame pass here, because nothing waits for a
    /// physics step, whereas Unity resumes it after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only 0 or 1 here, where Unity reports values in between while loading.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        /// <summary>
        /// Only stored, since Complete never checks it; in Unity a false value holds a scene load
        /// at 0.9 progress.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Complete has run is never called here; Unity calls it at once when
        /// the operation is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly object EndOfFrame = new object();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        public static void Stop(Coroutine co) { Finish(co); }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.routine == routine) Finish(co);
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.methodName == methodName) Finish(co);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Finish(co);
        }

        public static void Clear() { running.Clear(); }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        /// <summary>Resumes the coroutines whose wait is over (end-of-frame ones only when asked).</summary>
        public static void Run(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                if (endOfFrame != (co.waitingOn == EndOfFrame)) continue;
                if (!Ready(co)) continue;
                Advance(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            var w = co.waitingOn;
            if (w == null || w == EndOfFrame) return true;
            if (w is WaitForSeconds) return Time.time + 1e-5f >= co.waitUntil;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }

        private static void Advance(Coroutine co)
        {
            co.waitingOn = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is CustomYieldInstruction cy)
                {
                    if (cy.keepWaiting) { co.stack.Push(new WaitCustom(cy)); return; }
                    continue;
                }
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds ws) { co.waitUntil = Time.time + ws.seconds; co.waitingOn = ws; return; }
                if (y is WaitForEndOfFrame) { co.waitingOn = EndOfFrame; return; }
                co.waitingOn = y;
                return;
            }
            Finish(co);
        }

        /// <summary>Waits a frame at a time while a custom instruction keeps waiting.</summary>
        private sealed class WaitCustom : IEnumerator
        {
            private readonly CustomYieldInstruction instruction;
            public WaitCustom(CustomYieldInstruction instruction) { this.instruction = instruction; }
            public object Current { get { return null; } }
            public bool MoveNext() { return instruction.keepWaiting; }
            public void Reset() { }
        }
    }
}
