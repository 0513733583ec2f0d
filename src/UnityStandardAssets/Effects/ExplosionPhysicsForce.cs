using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Explosion physics force example.
/// 
/// This script adds an explosion force to any rigidbody objects within the blast area
/// </summary>
namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4.0f; // Adjustable in inspector

        IEnumerator Start()
        {
            // wait one frame because some explosions instantiate debris which should then
            // be pushed by physics force
            yield return null;

            // Throws if the GameObject has no ParticleSystemMultiplier.
            var multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // Radius is 10 units per unit of multiplier.
            float r = 10 * multiplier;
            var cols = Physics.OverlapSphere(transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // A body with several colliders in range is collected only once, so it is pushed
                // once.
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                // Force, upward modifier and radius all scale with the multiplier. Impulse applies
                // the push in a single step.
                rb.AddExplosionForce(explosionForce*multiplier, transform.position, r, 1*multiplier, ForceMode.Impulse);
            }
        }
    }
}
