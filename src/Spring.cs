/*
 * Pushes coins that sit in its trigger area each time its spring animation starts, and replays the
 * animation while coins remain. Trigger enter and exit keep a list of colliders. The
 * AnimationStarted handler plays the bump audio, pushes every listed collider and empties the
 * list, and AnimationCompleted restarts the animation if new colliders arrived meanwhile. Without
 * an ObjectTriggerAndAnimate component no handlers are attached, so nothing is ever pushed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Can pushes coins when they collide with it
/// </summary>
[RequireComponent(typeof(ObjectCollideAndSound))]
public class Spring : MonoBehaviour
{
    #region Public serialized fields
#pragma warning disable 0649
    [SerializeField]
    SmartAudio m_bumpAudio;

    [SerializeField]
    Vector2 m_pushDirection;
#pragma warning restore 0649
    #endregion

    #region Public fields

    public string PhysicsName;
    public bool IsLeft;

    #endregion

    ObjectCollideAndSound collideAndSound;

    /// <summary>
    /// Animate spring
    /// </summary>
    ObjectTriggerAndAnimate triggerAndAnimate;

    /// <summary>
    /// Coins that are inside pusher
    /// </summary>
    List<Collider2D> colliders;

    #region Unity callbacks

    void Awake()
    {
        triggerAndAnimate = GetComponent<ObjectTriggerAndAnimate>();
        collideAndSound = GetComponent<ObjectCollideAndSound>();
    }

    void Start()
    {
        collideAndSound.SetAudio(m_bumpAudio);
        if (triggerAndAnimate) {
            var animator = GetComponentInChildren<Animator>();
            triggerAndAnimate.Init(animator);
        }

        // get child with collider and ignore its collision with spring with parent
        var child = transform.GetChild(0);
        var childCollider = child.GetComponent<BoxCollider2D>();
        var parentCollider = transform.GetComponent<BoxCollider2D>();
        // GetChild(0) needs at least one child, and both it and this object must carry a
        // BoxCollider2D for the pair to be excluded from colliding.
        Physics2D.IgnoreCollision(childCollider, parentCollider);

        colliders = new List<Collider2D>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        colliders.Add(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        colliders.Remove(other);
    }

    void OnEnable()
    {
        if (triggerAndAnimate) {
            triggerAndAnimate.AnimationStarted += TriggerAndAnimate_AnimationStarted;
            triggerAndAnimate.AnimationCompleted += TriggerAndAnimate_AnimationCompleted;
        }
    }

    void OnDisable()
    {
        if (triggerAndAnimate) {
            triggerAndAnimate.AnimationStarted -= TriggerAndAnimate_AnimationStarted;
            triggerAndAnimate.AnimationCompleted -= TriggerAndAnimate_AnimationCompleted;
        }
    }

    #endregion

    #region Callbacks

    void PushCollidersInTriggerArea()
    {
        foreach (var coll2D in colliders) {
            var vel = coll2D.attachedRigidbody.velocity;
            // Horizontal speed is dropped and downward speed is cut to a third before the impulse,
            // so the push direction dominates; for example, velocity (2, -6) becomes (0, -2),
            // while an upward (2, 4) becomes (0, 4).
            vel.x = 0;
            if (vel.y < 0) {
                vel.y /= 3;
            }
            coll2D.attachedRigidbody.velocity = vel;
            coll2D.attachedRigidbody.AddForce(m_pushDirection, ForceMode2D.Impulse);
        }

        // Pushed colliders are forgotten even if they stay inside, so only colliders entering
        // afterwards count toward another push.
        colliders.Clear();
    }

    #endregion

    #region Event handlers

    void TriggerAndAnimate_AnimationStarted(object sender, EventArgs e)
    {
        collideAndSound.PlayAudio(null);
        PushCollidersInTriggerArea();
    }

    void TriggerAndAnimate_AnimationCompleted(object sender, EventArgs e)
    {
        // Colliders that entered during the animation start another cycle, which pushes them in
        // turn.
        if (colliders.Count > 0) {
            triggerAndAnimate.PlayAnimation();
        }
    }

    #endregion

    public void SetPushDirection(Vector2 direction)
    {
        m_pushDirection = direction;
    }
}
