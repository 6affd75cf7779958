/*
 * A shared emitter that peg collisions call to spawn one particle at a peg's position.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PegParticleManager : MonoBehaviour
{
    private ParticleSystem particleSystem;

    private void Awake()
    {
        // GetComponentInChildren checks this object first, so it finds the required
        // ParticleSystem.
        particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    public void Emit(Transform target)
    {
        ParticleSystem.EmitParams parameters = new ParticleSystem.EmitParams();
        var position = target.position;
        position.z += 0.2f; // Offset peg volume z
        parameters.position = position;
        particleSystem.Emit(parameters, 1);
    }
}
