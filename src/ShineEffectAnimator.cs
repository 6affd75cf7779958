using UnityEngine;

/// <summary>
/// Pops in after a delay, then pulses scale forever while spinning one full turn every 20 seconds;
/// the direction flag also swaps the scale targets.
/// </summary>
public class ShineEffectAnimator : MonoBehaviour
{
    private RectTransform rect;
    private LTDescr leantweenAnim;
    public bool IsRotateClockwise = true;

    private void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        rect.localScale = Vector3.zero;
        float scaleValue = IsRotateClockwise ? 0.9f : 1.1f;
        float rotateRatio = IsRotateClockwise ? 1f : -1f;
        var tween = LeanTween.scale(rect, Vector3.one * scaleValue, 0.25f).setDelay(0.75f);
        // The ping-pong pulse only starts after the pop-in ends, so its tween id is known just
        // from then.
        tween.onComplete += ContinuousAnimation;
        LeanTween.rotate(rect, rotateRatio * 360, 20).setLoopClamp();
    }

    private void ContinuousAnimation()
    {
        float scaleValue = IsRotateClockwise ? 1.1f : 0.9f;
        leantweenAnim = LeanTween.scale(rect, Vector3.one * scaleValue, 0.5f).setLoopPingPong();
    }

    /// <summary>
    /// Cancels every tween on this object: the pop-in (so its completion never starts the pulse),
    /// the spin and the pulse; OnEnable starts them again.
    /// </summary>
    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }
}
