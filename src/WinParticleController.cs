/*
 * Plays a one-shot particle burst sized to this RectTransform's width each time the object is
 * enabled. After one second it pulls the particles to moveTo while setting their alpha over
 * moveParticlesTime. It then kills them and deactivates its own GameObject, so the next enable
 * plays it again. Each particle's start position is stored by array index on the first tween
 * frame, so the move interpolates from a fixed start.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WinParticleController : MonoBehaviour
{
    [SerializeField] private AnimationCurve moveCurve;
    [SerializeField] private AnimationCurve transparencyCurve;
    [SerializeField] private RectTransform moveTo;

    private ParticleSystem particleSystem;
    private RectTransform rectTransform;

    private LTDescr moveToAnimation;

    private Dictionary<int, Vector3> particlePositions;

    private float moveParticlesTime = 0.5f;

    #region Manage Methods

    private void Awake()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        rectTransform = gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        PrepareParticles();
    }

    public void PrepareParticles()
    {
        // Cancelling leftover tweens keeps an earlier run's OnComplete from deactivating this new
        // run early. Clear removes particles still alive from that run.
        LeanTween.cancel(gameObject);
        particleSystem.Clear();

        if (particlePositions == null)
        {
            particlePositions = new Dictionary<int, Vector3>();
        }

        particlePositions.Clear();

        float delay = 1.0f;

        moveToAnimation = LeanTween.value(gameObject,
            UpdatePositionAndAlphaCallback,
            0f, 1f, moveParticlesTime).setDelay(delay);
        moveToAnimation.setOnComplete(OnComplete);
       
        particleSystem.randomSeed = (uint) Random.Range(0, int.MaxValue);

        var shapeModule = particleSystem.shape;
        // The box width follows the rect width: 400 wide gives 8.
        Vector3 size = new Vector3(rectTransform.sizeDelta.x / 50, 0.55f, 0);
        shapeModule.box = size;

        var particlesEmissionModule = particleSystem.emission;
        // Min and max are equal, so the burst count is fixed: width 8 gives 200 particles.
        ParticleSystem.Burst burst = new ParticleSystem.Burst(0f, (short)Mathf.FloorToInt(25 * size.x), (short)Mathf.FloorToInt(25 * size.x));
        ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[]{ burst };
        particlesEmissionModule.SetBursts(bursts);
        
        particleSystem.Play();
    }

    private void UpdatePositionAndAlphaCallback(float value)
    {
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
        int particlesCount = particleSystem.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            var position = particles[i].position;
            var color = (Color)particles[i].startColor;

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

            // A moveCurve value of 1 puts the particle on the target's world position.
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
            particles[i].remainingLifetime = 0;
        }

        particleSystem.SetParticles(particles, particlesCount);
        particlePositions.Clear();

        // Deactivating ends the effect; OnEnable replays it when the object is shown again.
        gameObject.SetActive(false);
    }

    #endregion
}
