/*
 * Destroys its GameObject after the particle system's duration plus start delay plus start
 * lifetime.
 */
using UnityEngine;

public class DestroyParticleSystem : MonoBehaviour {
	
	void Update ()
	{
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		if (particleSystem != null)
		{
			Destroy (gameObject, particleSystem.duration + particleSystem.startDelay + particleSystem.startLifetime);
		}
	}

}
