using UnityEngine;

/// <summary>
/// Bounces a target's scale when a coin hits the object: up by m_scaleFactor and back in m_duration.
/// </summary>
public class ObjectCollideAndScale : MonoBehaviour
{
    [SerializeField]
    private float m_scaleFactor = 1.2f;
    [SerializeField]
    private float m_duration = 0.2f;

    private Transform target;
    private Vector3 originalScale;

    /// <summary>
    /// Sets the transform that bounces and takes its current scale as the rest scale.
    /// </summary>
    public void Init(Transform target)
    {
        this.target = target;
        originalScale = target.localScale;
    }

    /// <summary>
    /// A new hit restarts the bounce from the rest scale, so quick hits never make it grow.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (target == null)
        {
            return;
        }

        LeanTween.cancel(target.gameObject);
        target.localScale = originalScale;
        LeanTween.scale(target.gameObject, originalScale * m_scaleFactor, m_duration / 2f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong(1);
    }

    private void OnDisable()
    {
        if (target != null)
        {
            LeanTween.cancel(target.gameObject);
            target.localScale = originalScale;
        }
    }
}
