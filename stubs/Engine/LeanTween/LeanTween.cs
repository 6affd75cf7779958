// Stand-in for LeanTween (the LeanTween class): starts tweens of positions, rotations, scales, alphas and
// values, and runs them on the engine's frame loop (delays, eases, loops, ping-pong, time scale).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps every live tween in one list. Update walks that list once per frame through the engine's
/// frame hook, and a world reset empties it. Each starter builds an LTDescr through Push, giving it
/// a read function for the start value and a write function for each step. The cancel, pause and
/// query calls find tweens by target object or by unique id.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int maxTweens = 400;

    static LeanTween()
    {
        World.frameHooks.Add(Update);
        World.resetHooks.Add(() => tweens.Clear());
    }

    public static void init() { init(maxTweens); }
    public static void init(int maxSimultaneousTweens) { maxTweens = maxSimultaneousTweens; }

    /// <summary>
    /// A tween made during a frame before the tweens run gets no time in that frame; one made after
    /// them (or between frames) gets the next frame's time: so its time counts from its creation.
    /// </summary>
    private static void Update()
    {
        foreach (var t in tweens.ToArray())
        {
            if (t.removed) continue;
            var dt = t.createdFrame == Time.frameCount ? 0f : t.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
            bool done;
            // An exception thrown while a tween steps is logged here, and only that tween is
            // dropped without its onComplete. LeanTween itself does not catch such exceptions
            // during its update.
            try
            {
                done = t.Step(dt);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Remove(t);
                continue;
            }
            if (!done || t.removed) continue;
            Remove(t);
            if (t.hasTarget && t.target == null) continue;
            try { t.Complete(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    private static void Remove(LTDescr t)
    {
        t.removed = true;
        tweens.Remove(t);
    }

    private static LTDescr Push(GameObject go, float time, Vector3 to, Func<LTDescr, Vector3> read, Action<LTDescr, Vector3> write)
    {
        var d = new LTDescr(go, time) { to = to, read = read, write = write };
        if (tweens.Count >= maxTweens) Debug.LogError("LeanTween - You have run out of available spaces for tweening. To avoid this error increase the number of spaces to available for tweening when you initialize the LeanTween class ex: LeanTween.init( " + (maxTweens * 2) + " );");
        tweens.Add(d);
        return d;
    }

    private static LTDescr Axis(GameObject go, float to, float time, int axis, bool local)
    {
        return Push(go, time, new Vector3(to, 0, 0),
            d => new Vector3((local ? go.transform.localPosition : go.transform.position)[axis], 0, 0),
            (d, v) =>
            {
                var p = local ? go.transform.localPosition : go.transform.position;
                p[axis] = v.x;
                if (local) go.transform.localPosition = p; else go.transform.position = p;
            });
    }

    // Moves.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, time, to, d => gameObject.transform.position, (d, v) => gameObject.transform.position = v);
    }
    public static LTDescr move(GameObject gameObject, Vector2 to, float time) { return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time); }
    /// <summary>A RectTransform moves by its anchoredPosition3D.</summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Push(rectTrans.gameObject, time, to, d => rectTrans.anchoredPosition3D, (d, v) => rectTrans.anchoredPosition3D = v);
    }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, time, to, d => gameObject.transform.localPosition, (d, v) => gameObject.transform.localPosition = v);
    }
    public static LTDescr moveX(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 0, false); }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 1, false); }
    public static LTDescr moveZ(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 2, false); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 0, true); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 1, true); }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 2, true); }

    // Rotations.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, time, to, d => gameObject.transform.eulerAngles, (d, v) => gameObject.transform.eulerAngles = v);
    }
    /// <summary>A RectTransform turns by the given degrees about its z axis, from where it was at the start.</summary>
    public static LTDescr rotate(RectTransform rectTrans, float to, float time) { return rotateAround(rectTrans.gameObject, Vector3.forward, to, time); }
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var start = Quaternion.identity;
        return Push(gameObject, time, new Vector3(add, 0, 0),
            d => { start = gameObject.transform.localRotation; return Vector3.zero; },
            (d, v) => gameObject.transform.localRotation = start * Quaternion.AngleAxis(v.x, axis));
    }
    public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time) { return rotateAround(rectTrans.gameObject, axis, add, time); }
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, time, new Vector3(to, 0, 0), d => new Vector3(gameObject.transform.localEulerAngles.z, 0, 0), (d, v) =>
        {
            var e = gameObject.transform.localEulerAngles;
            gameObject.transform.localEulerAngles = new Vector3(e.x, e.y, v.x);
        });
    }

    // Scales.
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, time, to, d => gameObject.transform.localScale, (d, v) => gameObject.transform.localScale = v);
    }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }
    private static LTDescr ScaleAxis(GameObject go, float to, float time, int axis)
    {
        return Push(go, time, new Vector3(to, 0, 0), d => new Vector3(go.transform.localScale[axis], 0, 0), (d, v) =>
        {
            var s = go.transform.localScale;
            s[axis] = v.x;
            go.transform.localScale = s;
        });
    }
    public static LTDescr scaleX(GameObject gameObject, float to, float time) { return ScaleAxis(gameObject, to, time, 0); }
    public static LTDescr scaleY(GameObject gameObject, float to, float time) { return ScaleAxis(gameObject, to, time, 1); }
    public static LTDescr scaleZ(GameObject gameObject, float to, float time) { return ScaleAxis(gameObject, to, time, 2); }

    // Alphas.
    /// <summary>The alpha of the object's sprite, renderer material, UI Image or Text (and its children's, unless setRecursive(false)).</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time) { return Alpha(gameObject, to, time, false); }
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return Alpha(rectTrans.gameObject, to, time, false); }
    /// <summary>The alpha of the UI Text on the object (and its children's, unless setRecursive(false)).</summary>
    public static LTDescr alphaText(RectTransform rectTransform, float to, float time) { return Alpha(rectTransform.gameObject, to, time, true); }
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Push(canvasGroup.gameObject, time, new Vector3(to, 0, 0), d => new Vector3(canvasGroup.alpha, 0, 0), (d, v) => canvasGroup.alpha = v.x);
    }

    private static LTDescr Alpha(GameObject go, float to, float time, bool textOnly)
    {
        var targets = new List<Component>();
        return Push(go, time, new Vector3(to, 0, 0), d =>
        {
            targets.Clear();
            AlphaTargets(go, d.useRecursion, textOnly, targets);
            return new Vector3(targets.Count > 0 && targets[0].gameObject == go ? GetAlpha(targets[0]) : 1f, 0, 0);
        }, (d, v) =>
        {
            foreach (var c in targets) if (c != null) SetAlpha(c, v.x);
        });
    }

    private static void AlphaTargets(GameObject go, bool recursive, bool textOnly, List<Component> into)
    {
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Text || (!textOnly && (c is Image || c is Renderer))) { into.Add(c); break; }
        }
        if (!recursive) return;
        foreach (Transform child in go.transform) AlphaTargets(child.gameObject, true, textOnly, into);
    }

    private static float GetAlpha(Component c)
    {
        if (c is Image image) return image.color.a;
        if (c is Text text) return text.color.a;
        if (c is SpriteRenderer sprite) return sprite.color.a;
        var material = ((Renderer)c).material;
        return material == null ? 1f : material.color.a;
    }

    private static void SetAlpha(Component c, float a)
    {
        Color col;
        if (c is Image image) { col = image.color; col.a = a; image.color = col; }
        else if (c is Text text) { col = text.color; col.a = a; text.color = col; }
        else if (c is SpriteRenderer sprite) { col = sprite.color; col.a = a; sprite.color = col; }
        else if (((Renderer)c).material != null) { var m = ((Renderer)c).material; col = m.color; col.a = a; m.color = col; }
    }

    // Values.
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Push(gameObject, time, new Vector3(to, 0, 0), null, null).setFrom(from);
    }
    public static LTDescr value(float from, float to, float time) { return value(null, from, to, time); }
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }
    /// <summary>
    /// The callback gets the value and the ratio of the time passed. The optional last parameter only steers
    /// C#'s overload choice: a method taking (float, object) fits this overload too, and must go to the next one.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Action<float, float> callOnUpdateRatio, float from, float to, float time, bool withRatio = true)
    {
        return value(gameObject, from, to, time).setOnUpdateRatio(callOnUpdateRatio);
    }
    /// <summary>The callback gets the value and the tweened GameObject.</summary>
    public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate, gameObject);
    }
    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Push(gameObject, time, to, null, null).setFrom(from).setOnUpdate(callOnUpdate);
    }

    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Push(gameObject, delayTime, Vector3.zero, null, null).setOnComplete(callback);
    }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback)
    {
        return Push(gameObject, delayTime, Vector3.zero, null, null).setOnComplete(callback);
    }

    // Control.
    /// <summary>Drops the object's tweens without calling their onComplete (unless asked).</summary>
    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }
    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (var t in tweens.ToArray())
        {
            if (!t.hasTarget || !ReferenceEquals(t.target, gameObject)) continue;
            Remove(t);
            if (callOnComplete) t.Complete();
        }
    }
    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject, false); }
    /// <summary>
    /// The gameObject argument is ignored in this stub, so the tween with that id is cancelled
    /// whatever object it runs on. LeanTween also checks that the tween belongs to that object.
    /// </summary>
    public static void cancel(GameObject gameObject, int uniqueId) { cancel(uniqueId, false); }
    public static void cancel(int uniqueId) { cancel(uniqueId, false); }
    public static void cancel(int uniqueId, bool callOnComplete)
    {
        var t = tweens.Find(x => x.uniqueId == uniqueId);
        if (t == null) return;
        Remove(t);
        if (callOnComplete) t.Complete();
    }
    public static void cancel(LTDescr descr) { if (descr != null) cancel(descr.uniqueId, false); }
    public static void cancelAll() { cancelAll(false); }
    public static void cancelAll(bool callComplete)
    {
        foreach (var t in tweens.ToArray())
        {
            Remove(t);
            if (callComplete) t.Complete();
        }
    }

    public static bool isTweening(GameObject gameObject) { return tweens.Exists(t => t.hasTarget && ReferenceEquals(t.target, gameObject)); }
    public static bool isTweening(RectTransform rectTransform) { return isTweening(rectTransform.gameObject); }
    public static bool isTweening(int uniqueId) { return tweens.Exists(t => t.uniqueId == uniqueId); }
    public static bool isTweening() { return tweens.Count > 0; }
    public static int tweensRunning { get { return tweens.Count; } }

    public static LTDescr descr(int uniqueId) { return tweens.Find(t => t.uniqueId == uniqueId); }
    public static LTDescr[] descriptions(GameObject gameObject) { return tweens.FindAll(t => t.hasTarget && ReferenceEquals(t.target, gameObject)).ToArray(); }

    public static void pause(GameObject gameObject) { foreach (var t in descriptions(gameObject)) t.pause(); }
    public static void pause(int uniqueId) { var t = descr(uniqueId); if (t != null) t.pause(); }
    public static void resume(GameObject gameObject) { foreach (var t in descriptions(gameObject)) t.resume(); }
    public static void resume(int uniqueId) { var t = descr(uniqueId); if (t != null) t.resume(); }
    public static void pauseAll() { foreach (var t in tweens) t.pause(); }
    public static void resumeAll() { foreach (var t in tweens) t.resume(); }
}
