// Stand-in for LeanTween (LTDescr): one tween, its settings (chained setters) and its stepping on the frame loop.
using System;
using UnityEngine;

/// <summary>
/// Holds one tween's settings, which chained setters change and return, and advances it from
/// LeanTween's frame loop. Step waits out the delay, reads the start value once, and moves through
/// clamp and ping-pong loops. Apply turns the eased ratio into a value that goes to the write
/// function and the update callbacks. LeanTween calls Complete only after it has removed the tween.
/// </summary>
public class LTDescr
{
    private static int nextId;

    /// <summary>Called once when the tween ends (not when it is cancelled); callers may add to it.</summary>
    public Action onComplete;
    public Action<object> onCompleteObject;
    public object onCompleteParam;
    public Action<float> onUpdateFloat;
    public Action<float, float> onUpdateFloatRatio;
    public Action<float, object> onUpdateFloatObject;
    public Action<Vector3> onUpdateVector3;
    public object onUpdateParam;

    public float time;
    public float delay;
    public float passed;
    public Vector3 from;
    public Vector3 to;
    public LeanTweenType tweenType = LeanTweenType.linear;
    public LeanTweenType loopType = LeanTweenType.once;
    public int loopCount;
    public AnimationCurve animationCurve;
    public bool useRecursion = true;
    public bool useEstimatedTime;
    public bool hasInitiliazed;
    public Transform trans;

    internal GameObject target;
    internal bool hasTarget;
    internal bool fromGiven;
    internal bool paused;
    internal bool removed;
    internal int createdFrame;
    /// <summary>Reads the tweened property when the tween starts (after its delay): the "from" value.</summary>
    internal Func<LTDescr, Vector3> read;
    internal Action<LTDescr, Vector3> write;
    private int direction = 1;
    private readonly int id_;

    internal LTDescr(GameObject target, float time)
    {
        id_ = ++nextId;
        this.target = target;
        hasTarget = !(target is null);
        trans = hasTarget ? target.transform : null;
        this.time = time;
        createdFrame = Time.frameCount;
    }

    public int uniqueId { get { return id_; } }
    public int id { get { return id_; } }
    public GameObject gameObject { get { return target; } }
    public float ratioPassed { get { return time > 0 ? Mathf.Clamp01(passed / time) : 1f; } }
    public bool isPaused { get { return paused; } }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object param) { onCompleteObject = onComplete; onCompleteParam = param; return this; }
    public LTDescr setOnCompleteParam(object param) { onCompleteParam = param; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<float, object> onUpdate, object param = null) { onUpdateFloatObject = onUpdate; if (param != null) onUpdateParam = param; return this; }
    public LTDescr setOnUpdateRatio(Action<float, float> onUpdate) { onUpdateFloatRatio = onUpdate; return this; }
    public LTDescr setOnUpdateVector3(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdateParam(object param) { onUpdateParam = param; return this; }
    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; animationCurve = null; return this; }
    public LTDescr setEase(AnimationCurve curve) { animationCurve = curve; tweenType = LeanTweenType.animationCurve; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setTime(float time) { this.time = time; return this; }
    public LTDescr setFrom(float from) { return setFrom(new Vector3(from, 0, 0)); }
    public LTDescr setFrom(Vector3 from) { this.from = from; fromGiven = true; return this; }
    public LTDescr setTo(Vector3 to) { this.to = to; return this; }
    public LTDescr setLoopOnce() { loopType = LeanTweenType.once; return this; }
    public LTDescr setLoopClamp() { loopType = LeanTweenType.clamp; loopCount = -1; return this; }
    public LTDescr setLoopClamp(int loops) { loopType = LeanTweenType.clamp; loopCount = loops; return this; }
    /// <summary>Each loop is a there-and-back cycle of two runs; no count (or -1) loops forever.</summary>
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    public LTDescr setLoopPingPong(int loops) { loopType = LeanTweenType.pingPong; loopCount = loops <= 0 ? -1 : loops * 2; return this; }
    public LTDescr setLoopType(LeanTweenType type) { loopType = type; return this; }
    /// <summary>Runs the tween that many times in all (a once-tween becomes a clamp loop); negative: forever.</summary>
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if (loopType == LeanTweenType.once && (repeat > 1 || repeat < 0)) loopType = LeanTweenType.clamp;
        return this;
    }
    public LTDescr setRecursive(bool useRecursion) { this.useRecursion = useRecursion; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { useEstimatedTime = ignore; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }
    public LTDescr pause() { paused = true; return this; }
    public LTDescr resume() { paused = false; return this; }

    /// <summary>Advances the tween by dt; true when it has ended (or its object is gone).</summary>
    internal bool Step(float dt)
    {
        if (hasTarget && target == null) return true;
        if (paused) return false;
        if (!hasInitiliazed)
        {
            delay -= dt;
            if (delay > 1e-5f) return false;
            dt = Math.Max(0f, -delay);
            delay = 0;
            hasInitiliazed = true;
            if (!fromGiven && read != null) from = read(this);
            // The start value is always shown, even when the first step goes past it.
            if (dt > 1e-6f) Apply(0f);
        }
        passed += dt;
        while (passed >= time - 1e-5f)
        {
            var last = loopType == LeanTweenType.once || loopCount == 1 || (loopType != LeanTweenType.clamp && loopType != LeanTweenType.pingPong);
            if (last)
            {
                passed = time;
                Apply(direction > 0 ? 1f : 0f);
                return true;
            }
            if (loopCount > 0) loopCount--;
            passed = time > 0 ? Math.Max(0f, passed - time) : 0f;
            if (loopType == LeanTweenType.pingPong) direction = -direction;
            if (time <= 0) break;
        }
        var r = time > 0 ? passed / time : 1f;
        Apply(direction > 0 ? r : 1f - r);
        return false;
    }

    private void Apply(float ratio)
    {
        float e;
        if (animationCurve != null) e = animationCurve.Evaluate(ratio);
        else if (ratio <= 0f) e = 0f;
        else if (ratio >= 1f) e = 1f;
        else e = TweenEasing.Evaluate(tweenType.ToString().Replace("ease", ""), ratio);
        var v = e == 1f ? to : e == 0f ? from : from + (to - from) * e;
        if (write != null) write(this, v);
        if (onUpdateFloat != null) onUpdateFloat(v.x);
        if (onUpdateFloatRatio != null) onUpdateFloatRatio(v.x, ratio);
        if (onUpdateFloatObject != null) onUpdateFloatObject(v.x, onUpdateParam);
        if (onUpdateVector3 != null) onUpdateVector3(v);
    }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
        if (onCompleteObject != null) onCompleteObject(onCompleteParam);
    }

    public override string ToString()
    {
        return "LTDescr uniqueId:" + id_ + " target:" + (hasTarget ? (target == null ? "destroyed" : target.name) : "none") + " time:" + time + " delay:" + delay;
    }
}
