/*
 * Plays named light animations on every Lamp under this object. PlayAnimation looks the animation
 * up through LampManager by name and this group's groupName. An outer coroutine then runs the
 * requested repeats, and each repeat waits on an inner coroutine that steps through the frames and
 * sets each lamp's color. The inner coroutine keeps the position of the running frame in
 * currentFrame, and GetFrame hands it out so a caller can pass it back as a SyncFrame and start a
 * matching animation at the same frame and elapsed time. Starting a new animation stops the
 * running one and fires the previous caller's callback, and a finished run resets every lamp.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// A frame position used for syncing: ID is the 1-based index of the frame within one pass in play
/// order, and Time is the seconds already spent on it; the default value (0, 0) means no sync.
/// </summary>
public struct SyncFrame
{
    public int ID;
    public float Time;
    public static bool operator ==(SyncFrame c1, SyncFrame c2)
    {
        return c1.Equals(c2);
    }
    public static bool operator !=(SyncFrame c1, SyncFrame c2)
    {
        return !c1.Equals(c2);
    }
    /// <summary>
    /// Equal only when both ID and Time match exactly, so a value compares equal to new SyncFrame()
    /// only when both are zero.
    /// </summary>
    public override bool Equals(System.Object ob)
    {
        if (ob is SyncFrame)
        {
            SyncFrame item = (SyncFrame)ob;
            return (this.ID == item.ID && this.Time == item.Time);
        }
        return false;
    }
    public override int GetHashCode()
    {
        return ID.GetHashCode() ^ Time.GetHashCode();
    }
}

public class LampGroup : MonoBehaviour
{
    public string groupName;
    public int groupID;
    private LampManager lampManager;
    private Coroutine mainCoroutine;
    private Coroutine secondaryCoroutine;
    /// <summary>
    /// Holds only the caller's callback, without ResetLamps, so an interrupted animation notifies
    /// its caller but leaves the lamps as they were.
    /// </summary>
    private Action externalOnCompleteAction;
    private bool isPaused = false;
    /// <summary>
    /// Written by the inner coroutine as it runs, and reset to the default at the start of each
    /// loop.
    /// </summary>
    private SyncFrame currentFrame;
    private string currentAnimationName;
    private Lamp[] lamps;

    private void Awake()
    {
        lampManager = Singleton<LampManager>.Instance;
        lamps = GetComponentsInChildren<Lamp>(true);
    }

    private void Start()
    {

    }

    public void PauseAnimation()
    {
        isPaused = true;
    }
    public void ResumeAnimation()
    {
        isPaused = false;
    }

    public SyncFrame GetFrame(string name)
    {
        // Returns the default SyncFrame (no sync) unless name matches the current animation
        // case-insensitively; a finished animation still matches and returns its last frame.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(currentAnimationName))
        {
            return new SyncFrame();
        }
        if (name.ToLower() == currentAnimationName.ToLower())
        {
            return currentFrame;
        }
        return new SyncFrame();
    }

    public void PlayAnimation(string name, bool isOppositeDirection = false, int repeat = 1, bool isPingPong = false, SyncFrame syncFrame = new SyncFrame(), Action onCompleted = null)
    {
        // StartCoroutine cannot run on an inactive object, so calls on a hidden group are ignored
        // and onCompleted never fires.
        if (!gameObject.activeInHierarchy) return;

        LightAnimation animation = lampManager.GetAnimation(name, groupName);
        if (animation != null)
        {
            // mainCoroutine is non-null only while a pass is running, so this branch stops that
            // pass and the outer loop and notifies the previous caller before the new animation
            // replaces it.
            if (mainCoroutine != null)
            {
                StopCoroutine(mainCoroutine);
                if (secondaryCoroutine != null)
                {
                    StopCoroutine(secondaryCoroutine);
                }
                if (externalOnCompleteAction != null)
                {
                    externalOnCompleteAction();
                }
            }
            currentAnimationName = name;
            externalOnCompleteAction = onCompleted;
            // The combined delegate runs the caller's callback and then ResetLamps; with a null
            // onCompleted it is ResetLamps alone.
            onCompleted += ResetLamps;
            secondaryCoroutine = StartCoroutine(PlayAnimation(animation, isOppositeDirection, repeat, isPingPong, syncFrame, onCompleted));
        }
    }

    private IEnumerator PlayAnimation(LightAnimation animation, bool isOppositeDirection = false, int repeat = 1, bool isPingPong = false, SyncFrame syncFrame = new SyncFrame(), Action onCompleted = null)
    {
        // A repeat of zero or less runs no pass and never calls onCompleted. Each pass waits for
        // the inner coroutine, which never ends for an infinite-loop animation, so repeat and the
        // callback only matter for finite ones.
        for (int i = 0; i < repeat; i++)
        {
            mainCoroutine = StartCoroutine(PlayAnimationCoroutine(animation, syncFrame, isOppositeDirection));
            yield return mainCoroutine;

            if (i == (repeat - 1) && onCompleted != null)
            {
                // Cleared before completion so a PlayAnimation from the callback, or a later one,
                // does not call the already-finished callback a second time, and keeps its own
                // coroutine.
                mainCoroutine = null;
                onCompleted();
            }

            // Ping-pong flips direction after each pass, so repeat 3 plays forward, reverse,
            // forward.
            if (isPingPong)
            {
                isOppositeDirection = !isOppositeDirection;
            }
        }
    }

    /// <summary>
    /// A negative loops value repeats forever (one pass without frames); 0 is treated as 1 pass.
    /// </summary>
    private IEnumerator PlayAnimationCoroutine(LightAnimation animation, SyncFrame syncFrame, bool isOppositeDirection = false)
    {
        // Example: loops -1 with 4 frames loops forever, loops 0 or 1 gives one loop, and loops 3
        // gives three loops.
        bool isInfiniteLoop = animation.loops < 0 && animation.frames.Length > 0;
        int i = 0;
        IEnumerable<Frame> frames = (isOppositeDirection ? animation.frames.Reverse() : animation.frames);
        int loopCount = Mathf.Max(animation.loops, 1);
        while (isInfiniteLoop || i < loopCount)
        {
            i++;
            // ID restarts from zero each loop and is incremented before each frame, so the first
            // frame in play order has ID 1, counting from the end when isOppositeDirection.
            currentFrame = new SyncFrame();
            foreach (Frame frame in frames)
            {
                currentFrame.ID++;
                // While a sync target is set, frames before its ID are skipped without being shown
                // or waited on; for a syncFrame ID of 3, frames 1 and 2 pass instantly.
                if (syncFrame != new SyncFrame() && syncFrame.ID != currentFrame.ID)
                {
                    continue;
                }

                foreach (Lamp lamp in lamps)
                {
                    // Looks up this lamp's entry by Id in the frame's map; a lamp with no entry or
                    // an empty value is turned off.
                    string color = frame.dictionary.ToDictionary().Where(c => c.Key == lamp.Id).Select(c => c.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(color))
                    {
                        // Values beginning with # are parsed as HTML colors, off and default are
                        // matched case-insensitively, and any other non-empty text just turns the
                        // lamp on.
                        if (color.StartsWith("#"))
                        {
                            Color tempColor;
                            ColorUtility.TryParseHtmlString(color, out tempColor);
                            lamp.SetColor(tempColor);
                        }
                        else if(color.ToLower() == "off")
                        {
                            lamp.TurnOff();
                        }
                        else if (color.ToLower() == "default")
                        {
                            lamp.ResetColor();
                        }
                        else
                        {
                            lamp.TurnOn();
                        }
                    }
                    else
                    {
                        lamp.TurnOff();
                    }
                }

                // The synced frame starts its timer at the given Time, and the target is then
                // cleared so later frames play in full; for example, an interval of 0.5 with a
                // sync Time of 0.2 leaves 0.3 s on that frame.
                if (syncFrame != new SyncFrame())
                {
                    currentFrame.Time = syncFrame.Time;
                    syncFrame = new SyncFrame();
                }
                else
                {
                    currentFrame.Time = 0;
                }
                // Waits one rendered frame at a time and adds deltaTime only while not paused, so
                // PauseAnimation freezes the current frame without ending the coroutine. An
                // interval of zero or less, or a synced Time already past it, moves on without
                // waiting.
                while (currentFrame.Time < frame.interval)
                {
                    yield return new WaitForEndOfFrame();
                    if (!isPaused)
                    {
                        currentFrame.Time += Time.deltaTime;
                    }
                }
            }
            // A sync ID past the last frame is dropped after one pass, so the next pass plays.
            syncFrame = new SyncFrame();
        }
    }

    /// <summary>
    /// Runs only after the last pass finishes normally, as part of the combined completion
    /// delegate.
    /// </summary>
    private void ResetLamps()
    {
        foreach (Lamp lamp in lamps)
        {
            lamp.ResetColor();
        }
    }
}
