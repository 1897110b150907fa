/*
 * Responds to the power zone's OnPowerDrained and OnRecharged messages on the same object. When
 * drained, it stops particle emission and spawns the pickup effect at the zone's position and
 * rotation; on recharge, emission resumes.
 */
using UnityEngine;

public class RacePowerZoneEffects : MonoBehaviour {
    
    public ParticleEmitter chargedParticles;
    public GameObject pickupEffectPrefab;
    
    public void OnPowerDrained() {
        if (chargedParticles != null) {
            chargedParticles.emit = false;   
        }
        if (pickupEffectPrefab != null) {
            GameObject.Instantiate(pickupEffectPrefab, transform.position, transform.rotation);
        }
    }
    
    public void OnRecharged() {
        if (chargedParticles != null) {
            chargedParticles.emit = true;
        }   
    }
}
