/*
 * A rotating bumper whose spin is tweened up and down when the board starts and stops its dynamic
 * elements; the bump sound is played through ObjectCollideAndSound.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Propeller : MonoBehaviour, IBoardDynamicElement
{
    [SerializeField]
    private SmartAudio m_bumpAudio;

    private ObjectCollideAndSound collideAndSound;
    private ObjectRotate objectRotate;

    private float startRotationSpeed;
    private float endRotationSpeed;

    private float animationStopTime = 0.5f;

    private void Awake()
    {
        collideAndSound = GetComponent<ObjectCollideAndSound>();
        objectRotate = GetComponent<ObjectRotate>();
    }

    private void Start()
    {
        collideAndSound.SetAudio(m_bumpAudio);
        // The rotation speed set on ObjectRotate is kept as the working speed, and the propeller
        // rests at endRotationSpeed, which is never assigned and so stays zero.
        startRotationSpeed = objectRotate.RotateSpeed;
        objectRotate.RotateSpeed = endRotationSpeed;
    }

    private void UpdateRotateSpeedCallback(float value, float ratio)
    {
        objectRotate.RotateSpeed = value;
    }

    #region IBoardDynamicElement Implementation
    /// <summary>
    /// Always reports inactive.
    /// </summary>
    public bool IsActive { get { return false; } }

    public void BeginWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Spins up from the resting speed to the working speed over half a second; EndWork runs
        // the reverse.
        LeanTween.value(gameObject, UpdateRotateSpeedCallback, endRotationSpeed, startRotationSpeed, animationStopTime);
    }

    public void EndWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        LeanTween.value(gameObject, UpdateRotateSpeedCallback, startRotationSpeed, endRotationSpeed, animationStopTime);
    }
    #endregion
}
