/*
 * Each frame, fades every live particle of this object's ParticleSystem by copying the particles
 * out, setting each to white with alpha equal to its remaining share of lifetime, and writing them
 * back.
 */
using UnityEngine;

public class MeshParticleFadeOut : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		ParticleSystem particleEmitter = GetComponent<ParticleSystem>();
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ particleEmitter.particleCount ];
		particleEmitter.GetParticles(particles);
		for( int i = 0; i < particles.Length; ++i )
		{
			// Remaining lifetime over starting lifetime, so 2 seconds left of 4 gives alpha 0.5.
			float lifeAmount = particles[i].lifetime / particles[i].startLifetime;
			Color origColor = Color.white;
			origColor.a = Mathf.Lerp( 0, 1, lifeAmount );
			particles[i].color = origColor;
		}
		particleEmitter.SetParticles( particles, particles.Length );
	}
}
