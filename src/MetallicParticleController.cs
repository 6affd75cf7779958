using UnityEngine;

/// <summary>
/// Drives the metallic sparkle particle systems on this object and its children.
/// </summary>
public class MetallicParticleController : MonoBehaviour
{
    private ParticleSystem[] particleSystems;

    private ParticleSystem[] ParticleSystems
    {
        get
        {
            if (particleSystems == null)
            {
                particleSystems = GetComponentsInChildren<ParticleSystem>(true);
            }
            return particleSystems;
        }
    }

    /// <summary>
    /// Starts every system emitting with its own rate and bursts.
    /// </summary>
    public void EmitParticles()
    {
        foreach (var system in ParticleSystems)
        {
            system.Play(false);
        }
    }

    /// <summary>
    /// Emits count particles at once from every system.
    /// </summary>
    public void EmitParticles(int count)
    {
        foreach (var system in ParticleSystems)
        {
            system.Emit(count);
        }
    }

    /// <summary>
    /// Stops emitting; particles already out live on until their lifetime ends.
    /// </summary>
    public void StopEmitParticles()
    {
        foreach (var system in ParticleSystems)
        {
            system.Stop(false);
        }
    }
}
