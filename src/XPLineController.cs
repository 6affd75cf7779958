/*
 * Eases a displayed value, currProgress, toward the public progress field over m_progressSpeed
 * seconds, along m_progressAnimation. Each change to progress restarts the timer. The new
 * animation starts from the last target, or from the value currently shown if an animation is
 * still running. Start waits for the end of the first frame, reparents the background line and
 * records the starting progress.
 */
using System;
using UnityEngine;
using System.Collections;

public class XPLineController : MonoBehaviour
{
    [SerializeField] private AnimatedLine m_glowLine;
    [SerializeField] private Spline m_backgroundLine;
    [SerializeField] private Spline m_foregroundLine;

    [Range(0f,1f)] public float progress;

    [SerializeField] private float m_progressSpeed;
    [SerializeField] private AnimationCurve m_progressAnimation;

    private float prevProgress;
    private float oldProgress;
    private float currProgress;
    private float currTime;
    private bool inProgress = false;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        m_backgroundLine.line.rectTransform.transform.SetParent(transform);
        m_backgroundLine.line.drawDepth = 0;
        prevProgress = progress;
        oldProgress = progress;
    }

    private void Update()
    {
        if (oldProgress != progress)
        {
            if (!inProgress)
            {
                prevProgress = oldProgress;
                oldProgress = progress;
                currTime = 0f;
            }
            else
            {
                // Starting from the value shown mid-animation keeps a new target from causing a
                // jump.
                prevProgress = currProgress;
                oldProgress = progress;
                currTime = 0f;
            }
        }

        // currTime/m_progressSpeed runs from 0 to 1 as the timer advances.
        float p = m_progressAnimation.Evaluate(currTime/m_progressSpeed);
        currProgress = Mathf.Lerp(prevProgress, progress, p);
        // The clamp holds currTime at m_progressSpeed, so the value stays at the target.
        currTime = Mathf.Clamp(currTime + Time.deltaTime, 0, m_progressSpeed);

        inProgress = currTime < m_progressSpeed;
    }

    public void AddFakeProgress()
    {
        // Steps by 0.1 and only wraps to 0 if progress was already 1 before the call. From 0.95
        // the first call gives 1 and the next one gives 0.
        var wasFull = progress == 1f;
        progress = Mathf.Clamp01(progress + 0.1f);
        if (progress == 1f && wasFull)
        {
            progress = 0f;
        }
    }
}
