using System;
using UnityEngine;

/// <summary>
/// Plays an animation when something enters the object's trigger. AnimationStarted is raised as
/// the animation is started; AnimationCompleted comes from the clip's last animation event,
/// AnimationEnd, which the Animator sends to its own object, so the Animator should sit on this
/// object. Without an Animator the animation completes at once.
/// </summary>
public class ObjectTriggerAndAnimate : MonoBehaviour
{
    public event EventHandler AnimationStarted;
    public event EventHandler AnimationCompleted;

    /// <summary>
    /// The Animator trigger that starts the animation.
    /// </summary>
    [SerializeField]
    private string m_trigger = "Play";

    private Animator animator;
    private bool isPlaying;

    public void Init(Animator animator)
    {
        this.animator = animator;
    }

    /// <summary>
    /// Entries while the animation plays do not restart it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isPlaying)
        {
            PlayAnimation();
        }
    }

    /// <summary>
    /// The Animator resets when its object is switched off, so the end event would never come.
    /// </summary>
    private void OnDisable()
    {
        isPlaying = false;
    }

    public void PlayAnimation()
    {
        isPlaying = true;
        if (animator)
        {
            animator.SetTrigger(m_trigger);
        }
        OnAnimationStarted(EventArgs.Empty);

        if (!animator)
        {
            AnimationEnd();
        }
    }

    /// <summary>
    /// Called from the animation event at the end of the clip.
    /// </summary>
    public void AnimationEnd()
    {
        isPlaying = false;
        OnAnimationCompleted(EventArgs.Empty);
    }

    protected virtual void OnAnimationStarted(EventArgs e)
    {
        if (AnimationStarted != null)
        {
            AnimationStarted(this, e);
        }
    }

    protected virtual void OnAnimationCompleted(EventArgs e)
    {
        if (AnimationCompleted != null)
        {
            AnimationCompleted(this, e);
        }
    }
}
