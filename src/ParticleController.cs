/*
 * Runs the particle effect for one win message. PrepareParticles sets the emission rate from the
 * parent UIWinMessageController's WinImportance and starts the system after that controller's
 * AnimationTime. It also schedules two back-to-back LeanTween value tweens: the first slows every
 * particle to a stop, and the second pulls the particles to moveTo while setting their alpha. Both
 * tween callbacks store each particle's value from the first frame they see it and interpolate
 * from that fixed start. When the move tween completes, OnComplete kills all particles, clears the
 * stored values and calls the controller's HideAndSave.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (ParticleSystem))]
public class ParticleController : MonoBehaviour
{
    [SerializeField] private AnimationCurve moveCurve;
    [SerializeField] private AnimationCurve transparencyCurve;
    [SerializeField] private AnimationCurve velocityCurve;
    [SerializeField] private RectTransform moveTo;

    [SerializeField] private int minParticlesCount = 20;
    [SerializeField] private int maxParticleCount = 80;

    private UIWinMessageController winController;
    private ParticleSystem particleSystem;

    private LTDescr moveToAnimation;

    /// <summary>
    /// Keyed by index in the array GetParticles fills, not by particle identity. The first value
    /// seen for an index stays the interpolation start until the dictionary is cleared.
    /// </summary>
    private Dictionary<int, Vector3> particlePositions;
    private Dictionary<int, Vector3> particleVelocities;

    private float stopParticlesTime = 0.5f;
    private float moveParticlesTime = 0.5f;

    #region Manage Methods

    private void Awake()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        winController = GetComponentInParent<UIWinMessageController>();
    }

    public void PrepareParticles()
    {
        if (particlePositions == null)
        {
            particlePositions = new Dictionary<int, Vector3>();
        }

        if (particleVelocities == null)
        {
            particleVelocities = new Dictionary<int, Vector3>();
        }

        // Clearing lets a reused message start with new starting values instead of ones left from
        // a previous run.
        particleVelocities.Clear();
        particlePositions.Clear();

        float delay = winController.AnimationTime;

        // Both tweens wait for the label animation. With delay 1.25 and both times 0.5, the
        // velocity tween runs from 1.25 to 1.75 s and the move tween from 1.75 to 2.25 s.
        LeanTween.value(gameObject, UpdateVelocityCallback, 0f, 1f, stopParticlesTime).setDelay(delay);
        moveToAnimation = LeanTween.value(gameObject,
            UpdatePositionAndAlphaCallback,
            0f, 1f, moveParticlesTime).setDelay(delay + stopParticlesTime);
        moveToAnimation.setOnComplete(OnComplete);

        int diff = maxParticleCount - minParticlesCount;
        // Linear between the two counts. Min 20, max 80 and importance 0.5 give diff 60, and
        // 60*0.5+20 = 50.
        int count = Mathf.RoundToInt(diff*winController.WinImportance + minParticlesCount);
        particleSystem.startDelay = delay;
        // A new seed on each call varies the pattern between messages.
        particleSystem.randomSeed = (uint)Random.Range(0, int.MaxValue);

        var emission = particleSystem.emission;
        emission.rate = count;

        particleSystem.Play();
    }

    private void UpdateVelocityCallback(float value)
    {
        // The array is sized to the live count so that GetParticles can copy every current
        // particle in one call.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
        int particlesCount = particleSystem.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            var velocity = particles[i].velocity;

            if (particleVelocities.ContainsKey(i))
            {
                velocity = particleVelocities[i];
            }
            else
            {
                particleVelocities.Add(i, velocity);
            }

            // A curve value of 0 keeps the stored velocity and 1 stops the particle. Each frame
            // starts from the stored velocity, not the one already damped.
            particles[i].velocity = Vector3.Lerp(velocity, Vector3.zero, velocityCurve.Evaluate(value));
        }

        particleSystem.SetParticles(particles, particlesCount);
    }

    private void UpdatePositionAndAlphaCallback(float value)
    {
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
        int particlesCount = particleSystem.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            var position = particles[i].position;
            var color = (Color) particles[i].startColor;

            if (particlePositions.ContainsKey(i))
            {
                position = particlePositions[i];
            }
            else
            {
                particlePositions.Add(i, position);
            }

            color.a = transparencyCurve.Evaluate(value);
            particles[i].startColor = color;

            // A moveCurve value of 1 puts the particle exactly on the target's world position.
            particles[i].position = Vector3.Lerp(position, moveTo.position, moveCurve.Evaluate(value));
        }

        particleSystem.SetParticles(particles, particlesCount);
    }

    private void OnComplete()
    {
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
        int particlesCount = particleSystem.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            // Zero remaining lifetime makes the system drop these particles on its next update.
            particles[i].remainingLifetime = 0;
        }
        particleSystem.SetParticles(particles, particlesCount);
        particlePositions.Clear();
        particleVelocities.Clear();

        // This is what runs the message's callbacks and pools or destroys it, so it depends on
        // this tween reaching completion.
        winController.HideAndSave();
    }

    #endregion
}
