// Stand-in for DOTween (DG.Tweening.Tween, Tweener, TweenerCore, Sequence): tweens and sequences with
// delays, eases, loops (restart, yoyo, incremental), relative ends and callbacks, positioned by time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        /// <summary>
        /// In this stub onPause and onRewind are never fired, because nothing here pauses or
        /// rewinds a tween; DOTween fires them when a tween is paused or rewound.
        /// </summary>
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;

        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isIndependentUpdate;
        internal bool isPlaying = true;
        internal bool isActive = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool inSequence;
        internal float elapsedDelay;
        internal float fullPosition;
        internal int completedLoops;
        internal readonly int createdFrame = Time.frameCount;

        internal Tween(Ease ease)
        {
            easeType = ease;
            DOTween.active.Add(this);
        }

        internal abstract void Startup();
        /// <summary>Shows the tween at a time within one loop (direction already applied).</summary>
        internal abstract void Render(float local, int loop);

        internal int LoopCount { get { return loops < 0 ? int.MaxValue : Math.Max(1, loops); } }
        internal float Total { get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * LoopCount; } }
        /// <summary>Its length inside a sequence: delay and loops (endless loops count once there).</summary>
        internal float NestedLength { get { return delay + (loops < 0 ? duration : duration * LoopCount); } }

        internal float EaseRatio(float r)
        {
            if (easeCurve != null) return easeCurve.Evaluate(r);
            if (r <= 0f) return 0f;
            if (r >= 1f) return 1f;
            return TweenEasing.Evaluate(easeType.ToString(), r);
        }

        internal void Advance(float dt)
        {
            if (!isPlaying || isComplete || !isActive) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - 1e-5f) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            Goto(fullPosition + dt);
        }

        /// <summary>Moves to a time counted over all loops (without the delay), firing the callbacks passed.</summary>
        internal void Goto(float to)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
                // Here onPlay fires only once, when the tween first starts; DOTween fires it again
                // each time a paused tween resumes playing.
                Fire(onPlay);
            }
            var total = Total;
            to = Math.Max(0f, to);
            var end = to >= total - 1e-5f;
            if (end) to = total;
            var loop = duration <= 0 ? 0 : end ? LoopCount - 1 : Math.Min((int)(to / duration), LoopCount - 1);
            for (var l = completedLoops; l < loop; l++)
            {
                RenderLoop(duration, l);
                Fire(onStepComplete);
            }
            completedLoops = loop;
            fullPosition = to;
            RenderLoop(end ? duration : to - loop * duration, loop);
            Fire(onUpdate);
            if (!end)
            {
                isComplete = false;
                return;
            }
            if (isComplete) return;
            isComplete = true;
            Fire(onStepComplete);
            Fire(onComplete);
            if (autoKill && !inSequence) Kill(false);
        }

        private void RenderLoop(float position, int loop)
        {
            var back = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(back ? duration - position : position, loop);
        }

        internal void Kill(bool complete)
        {
            if (!isActive) return;
            if (complete && !float.IsInfinity(Total)) Goto(Total);
            if (!isActive) return;
            isActive = false;
            DOTween.active.Remove(this);
            Fire(onKill);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback != null) callback();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(DOTween.defaultEaseType) { }
    }

    /// <summary>Tweens one value between its start (read when it starts, after its delay) and its end.</summary>
    public class TweenerCore<T> : Tweener
    {
        public DOGetter<T> getter;
        public DOSetter<T> setter;
        public T startValue;
        public T endValue;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (isRelative) endValue = add(startValue, endValue);
        }

        internal override void Render(float local, int loop)
        {
            var e = EaseRatio(duration > 0 ? local / duration : 1f);
            if (loopType == LoopType.Incremental) e += loop;
            setter(e == 1f ? endValue : e == 0f ? startValue : lerp(startValue, endValue, e));
        }
    }

    /// <summary>Tweens and callbacks placed on a timeline; a nested tween starts when the sequence reaches it.</summary>
    public sealed class Sequence : Tween
    {
        private class Item { public float at; public Tween tween; public TweenCallback callback; }

        private readonly List<Item> items = new List<Item>();
        private float lastInsertTime;
        private float lastLocal = -1f;
        private int lastLoop;

        internal Sequence() : base(Ease.Linear) { }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Prepend(Tween t) { Shift(t.NestedLength); return Insert(0, t); }
        public Sequence Join(Tween t) { return Insert(lastInsertTime, t); }
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.inSequence || !t.isActive) return this;
            t.inSequence = true;
            t.isPlaying = true;
            DOTween.active.Remove(t);
            items.Add(new Item { at = atPosition, tween = t });
            lastInsertTime = atPosition;
            duration = Math.Max(duration, atPosition + t.NestedLength);
            return this;
        }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence PrependInterval(float interval) { Shift(interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
        public Sequence PrependCallback(TweenCallback callback) { return InsertCallback(0, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        private void Shift(float by)
        {
            foreach (var item in items) item.at += by;
            duration += by;
        }

        internal override void Startup() { }

        internal override void Render(float local, int loop)
        {
            if (duration > 0 && easeType != Ease.Linear) local = duration * EaseRatio(local / duration);
            if (loop != lastLoop && loopType != LoopType.Yoyo && local < lastLocal)
            {
                // A restarted loop first rewinds every nested tween to its start.
                Move(lastLocal, 0f, false);
                lastLocal = -1f;
            }
            lastLoop = loop;
            Move(lastLocal, local, true);
            lastLocal = local;
        }

        /// <summary>Shows the nested tweens met going from one time to another, in the direction of travel.</summary>
        private void Move(float from, float to, bool callbacks)
        {
            var forward = to >= from;
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[forward ? i : items.Count - 1 - i];
                var low = Math.Min(from, to);
                var high = Math.Max(from, to);
                if (item.callback != null)
                {
                    var hit = forward ? (from < item.at && item.at <= to) : (to <= item.at && item.at < from);
                    if (callbacks && hit) item.callback();
                    continue;
                }
                var t = item.tween;
                if (item.at > high || item.at + t.NestedLength < low) continue;
                if (!t.startupDone && to < item.at) continue;
                var p = Mathf.Clamp(to - item.at, 0f, t.NestedLength) - t.delay;
                t.Goto(Math.Max(0f, p));
            }
        }
    }
}
