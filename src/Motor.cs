/*
 * Spins a UI dial clockwise at RotationSpeed degrees per second while auto-rotation is on, and
 * eases it to a symbol's centre angle over 0.25 seconds when one is selected. Each Update starts a
 * coroutine that applies the spin after the frame ends. SelectSymbol stops spinning and any
 * running ease; Reset stops the ease and resumes spinning.
 */
using System.Collections;
using UnityEngine;

public class Motor : MonoBehaviour
{
    [SerializeField] AnimationCurve motorCurve;

    RectTransform rectTransform;
    /// <summary>
    /// Starts false, so the dial spins only after Reset is called.
    /// </summary>
    bool isAutoRotate;
    Coroutine currCoroutine;
    public float RotationSpeed = 180f;

    public bool IsActiveAndRotates
    {
        get { return isAutoRotate; }
    }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        StartCoroutine(AfterUpdate());
    }

    IEnumerator AfterUpdate()
    {
        yield return new WaitForEndOfFrame();

        if (isAutoRotate)
        {
            rectTransform.Rotate(Vector3.forward, -1 * RotationSpeed * Time.deltaTime);
        }
    }

    public void SelectSymbol(Symbol symbol)
    {
        if (symbol != null)
        {
            isAutoRotate = false;
            Vector3 motorRot = rectTransform.rotation.eulerAngles;
            motorRot.z = Utils.GetPositiveAngle(motorRot.z);
            rectTransform.rotation = Quaternion.Euler(motorRot);

            if (currCoroutine != null)
            {
                StopCoroutine(currCoroutine);
            }

            currCoroutine = StartCoroutine(Rotate(Quaternion.Euler(new Vector3(0, 0, symbol.CentreAngle)), 0.25f));
        }
    }

    private IEnumerator Rotate(Quaternion desiredRotation, float duration)
    {
        float currTime = 0;
        float value = 0;

        Quaternion startRotation = transform.rotation;
        while (currTime <= duration)
        {
            yield return new WaitForEndOfFrame();

            // Computed before the time step, so the curve may never reach 1: with a duration of
            // 0.25 and frames of 0.1, values run 0, 0.4, 0.8, then the loop ends and the rotation
            // snaps to the target.
            value = currTime / duration;
            currTime += Time.deltaTime;

            transform.rotation = Quaternion.Lerp(startRotation, desiredRotation, motorCurve.Evaluate(value));
        }

        transform.rotation = desiredRotation;
    }

    public void Reset()
    {
        // An easing still running would turn the dial back to the symbol it was going to.
        if (currCoroutine != null)
        {
            StopCoroutine(currCoroutine);
        }
        isAutoRotate = true;
    }
}
