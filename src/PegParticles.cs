/*
 * Emits one particle from the scene's PegParticleManager when this peg is hit, at most once every
 * 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class PegParticles : MonoBehaviour
{
    private PegParticleManager particleManager;
    private float lastCollisionTime;
    private float minCollisionTime = 0.2f;

    private void Awake()
    {
        // Searches the whole hierarchy under the root; without a manager, collisions emit nothing.
        particleManager = transform.root.GetComponentInChildren<PegParticleManager>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Needs strictly more than 0.2 s since the last emission; because lastCollisionTime starts
        // at 0, hits in the first 0.2 s of play emit nothing.
        if (lastCollisionTime < Time.time - minCollisionTime)
        {
            lastCollisionTime = Time.time;
            if (particleManager)
            {
                particleManager.Emit(transform);
            }
        }
    }
}
