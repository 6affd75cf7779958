// Stand-in for DOTween (DG.Tweening.DOTween and its settings, control and Transform shortcut extensions):
// the playing tweens run on the engine's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultAutoKill = true;
        public static bool defaultRecyclable;
        internal static readonly List<Tween> active = new List<Tween>();
        private static bool initialized;

        static DOTween()
        {
            World.frameHooks.Add(Update);
            World.resetHooks.Add(() => active.Clear());
        }

        private sealed class Init_ : IDOTweenInit
        {
            /// <summary>
            /// In this stub, SetCapacity only stores the two numbers and nothing reads them, unlike
            /// DOTween, which uses them to size its tween pools.
            /// </summary>
            public int tweeners = 200, sequences = 50;
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
            {
                tweeners = tweenersCapacity;
                sequences = sequencesCapacity;
                return this;
            }
        }

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (recycleAllByDefault.HasValue) defaultRecyclable = recycleAllByDefault.Value;
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
            if (!initialized && DOTween.logBehaviour == LogBehaviour.Verbose) Debug.Log("DOTween initialization (useSafeMode: " + DOTween.useSafeMode + ")");
            initialized = true;
            return new Init_();
        }

        /// <summary>A tween made during a frame before the tweens run gets no time in that frame, so its time counts from its creation.</summary>
        private static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (!t.isActive) continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.Kill(false);
                    continue;
                }
                var dt = t.createdFrame == Time.frameCount ? 0f : (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale * t.timeScale;
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    if (!useSafeMode) throw;
                    if (logBehaviour != LogBehaviour.ErrorsOnly) Debug.LogWarning("DOTween safe mode: a tween's target is missing or failed (" + e.Message + "): the tween was killed");
                    t.Kill(false);
                }
            }
        }

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }
        public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b);
        }
        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }
        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }
        internal static TweenerCore<Quaternion> ToRotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
        {
            return new TweenerCore<Quaternion>(getter, setter, endValue, duration, Quaternion.Slerp, (a, b) => a * b);
        }

        public static Sequence Sequence() { return new Sequence(); }

        private static bool Matches(Tween t, object targetOrId)
        {
            return Equals(t.target, targetOrId) || Equals(t.id, targetOrId) || (targetOrId is string s && t.stringId == s) || (targetOrId is int i && t.intId == i);
        }

        private static int Each(object targetOrId, Action<Tween> action)
        {
            var list = active.FindAll(t => targetOrId == null || Matches(t, targetOrId));
            foreach (var t in list) action(t);
            return list.Count;
        }

        public static int Kill(object targetOrId, bool complete = false) { return Each(targetOrId, t => t.Kill(complete)); }
        public static int KillAll(bool complete = false) { return Each(null, t => t.Kill(complete)); }
        public static int Complete(object targetOrId) { return Each(targetOrId, t => t.Complete()); }
        public static int CompleteAll() { return Each(null, t => t.Complete()); }
        public static int Pause(object targetOrId) { return Each(targetOrId, t => t.Pause()); }
        public static int PauseAll() { return Each(null, t => t.Pause()); }
        public static int Play(object targetOrId) { return Each(targetOrId, t => t.Play()); }
        public static int PlayAll() { return Each(null, t => t.Play()); }
        public static int Restart(object targetOrId) { return Each(targetOrId, t => t.Restart()); }
        public static int Rewind(object targetOrId) { return Each(targetOrId, t => t.Rewind()); }
        public static bool IsTweening(object targetOrId) { return active.Exists(t => Matches(t, targetOrId) && t.isPlaying && !t.isComplete); }
        public static int TotalPlayingTweens() { return active.FindAll(t => t.isPlaying && !t.isComplete).Count; }
        public static List<Tween> PlayingTweens() { return active.FindAll(t => t.isPlaying && !t.isComplete); }
        /// <summary>
        /// The destroy argument is ignored and the tweens are dropped from the list without being
        /// killed, so no OnKill fires; DOTween's Clear kills all tweens and empties its pools.
        /// </summary>
        public static void Clear(bool destroy = false) { active.Clear(); }
    }

    /// <summary>The chained setters (DOTween's TweenSettingsExtensions).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, DOTween.defaultLoopType); }
        /// <summary>-1 loops forever; Yoyo goes forward and back, so 4 loops go there and back twice.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.startupDone) t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween { return t.SetAutoKill(true); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        /// <summary>
        /// Here SetRecyclable returns the tween unchanged and defaultRecyclable is never read, so
        /// no tween is ever reused, unlike DOTween, which pools recyclable tweens after they are
        /// killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween { return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        /// <summary>
        /// This stub stores OnStart in the same slot as OnPlay, so each call replaces the other's
        /// callback, unlike DOTween, which keeps a separate start callback that fires only the
        /// first time the tween starts.
        /// </summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    /// <summary>The control methods (DOTween's TweenExtensions).</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.isActive && !t.isPlaying) { t.isPlaying = true; Tween.Fire(t.onPlay); } return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t.isActive && t.isPlaying) { t.isPlaying = false; Tween.Fire(t.onPause); } return t; }
        public static void TogglePause(this Tween t) { if (t.isPlaying) t.Pause(); else t.Play(); }
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
        public static void Complete(this Tween t)
        {
            if (!t.isActive || float.IsInfinity(t.Total)) return;
            t.elapsedDelay = t.delay;
            t.Goto(t.Total);
        }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.isActive) return;
            t.Rewind();
            if (!includeDelay) t.elapsedDelay = t.delay;
            t.isPlaying = true;
        }
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!t.isActive) return;
            if (t.startupDone) { t.completedLoops = 0; t.Goto(0f); }
            t.completedLoops = 0;
            t.fullPosition = 0;
            t.elapsedDelay = 0;
            t.isComplete = false;
            t.isPlaying = false;
            Tween.Fire(t.onRewind);
        }
        public static bool IsActive(this Tween t) { return t != null && t.isActive; }
        public static bool IsPlaying(this Tween t) { return t.isActive && t.isPlaying && !t.isComplete; }
        public static bool IsComplete(this Tween t) { return t.isComplete; }
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.LoopCount;
        }
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.fullPosition : t.fullPosition - t.completedLoops * t.duration;
        }
        public static int CompletedLoops(this Tween t) { return t.isComplete ? t.LoopCount : t.completedLoops; }
        public static int Loops(this Tween t) { return t.loops; }
    }

    /// <summary>Transform shortcuts (DOTween's ShortcutExtensions): the tween's target is the transform.</summary>
    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3> Axis(Transform target, bool local, int axis, float endValue, float duration)
        {
            var end = Vector3.zero;
            end[axis] = endValue;
            return DOTween.To(() => local ? target.localPosition : target.position, v =>
            {
                var p = local ? target.localPosition : target.position;
                p[axis] = v[axis];
                if (local) target.localPosition = p; else target.position = p;
            }, end, duration).SetTarget(target);
        }

        /// <summary>
        /// The snapping argument is ignored by every shortcut in this stub, whereas DOTween rounds
        /// the tweened values to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Vector3> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 0, endValue, duration); }
        public static TweenerCore<Vector3> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 1, endValue, duration); }
        public static TweenerCore<Vector3> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 2, endValue, duration); }
        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Vector3> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 0, endValue, duration); }
        public static TweenerCore<Vector3> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 1, endValue, duration); }
        public static TweenerCore<Vector3> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 2, endValue, duration); }

        /// <summary>Fast mode turns the shortest way to the rotation; the other modes turn through the euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast) return DOTween.ToRotation(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration).SetTarget(target);
            var t = DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration).SetTarget(target);
            if (mode != RotateMode.FastBeyond360) t.isRelative = true;
            return t;
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast) return DOTween.ToRotation(() => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration).SetTarget(target);
            var t = DOTween.To(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration).SetTarget(target);
            if (mode != RotateMode.FastBeyond360) t.isRelative = true;
            return t;
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }
        private static TweenerCore<Vector3> ScaleAxis(Transform target, int axis, float endValue, float duration)
        {
            var end = Vector3.zero;
            end[axis] = endValue;
            return DOTween.To(() => target.localScale, v =>
            {
                var s = target.localScale;
                s[axis] = v[axis];
                target.localScale = s;
            }, end, duration).SetTarget(target);
        }
        public static TweenerCore<Vector3> DOScaleX(this Transform target, float endValue, float duration) { return ScaleAxis(target, 0, endValue, duration); }
        public static TweenerCore<Vector3> DOScaleY(this Transform target, float endValue, float duration) { return ScaleAxis(target, 1, endValue, duration); }
        public static TweenerCore<Vector3> DOScaleZ(this Transform target, float endValue, float duration) { return ScaleAxis(target, 2, endValue, duration); }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOComplete(this Component target) { return DOTween.Complete(target); }
        public static int DOPause(this Component target) { return DOTween.Pause(target); }
        public static int DOPlay(this Component target) { return DOTween.Play(target); }
    }
}
