// Stand-in for Unity 4's ParticleSystem (Shuriken): nothing is drawn; particles are emitted at emissionRate while it
// plays and live for startLifetime. Defaults are a new Unity particle system's (plays on awake, loops, 5 s).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public float lifetime { get; set; } // remaining
			public float startLifetime { get; set; }
			public Color color { get; set; }
		}

		List<Particle> m_particles = new List<Particle>();
		bool m_playing = true, m_paused;
		float m_time, m_toEmit;
		public float startDelay { get; set; }
		public float duration { get; set; } = 5f; // the setter is host-only (Unity's is read-only; the editor sets it)
		public bool loop { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public int particleCount { get { return m_particles.Count; } }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !m_playing && !m_paused; } }

		/// <summary>
		/// Play, Stop, Pause and Clear act on this system only, unlike Unity, whose calls without
		/// arguments also act on child particle systems.
		/// </summary>
		public void Play() { if (!m_playing) { m_time = m_toEmit = 0f; } m_playing = true; m_paused = false; }
		public void Stop() { m_playing = m_paused = false; }
		public void Pause() { m_paused = true; }
		public void Clear() { m_particles.Clear(); }
		public void Emit(int count) { for (int i = 0; i < count; i++) m_particles.Add(new Particle { lifetime = startLifetime, startLifetime = startLifetime }); }
		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size) { m_particles = new List<Particle>(particles).GetRange(0, size); }

		internal void Step(float dt)
		{
			if (m_paused || !gameObject.activeInHierarchy) return;
			for (int i = 0; i < m_particles.Count; i++) { Particle p = m_particles[i]; p.lifetime -= dt; m_particles[i] = p; }
			m_particles.RemoveAll(p => p.lifetime <= 0f);
			if (!m_playing) return;
			m_time += dt;
			float t = m_time - startDelay;
			if (t < 0f) return;
			if (loop || t <= duration) { m_toEmit += emissionRate * dt; int n = (int)m_toEmit; m_toEmit -= n; Emit(n); }
			else if (m_particles.Count == 0) m_playing = false;
		}

		// A copy starts afresh and plays, as an instantiated Unity particle system does.
		internal override void OnCloned(System.Func<Object, Object> remap) { m_particles = new List<Particle>(); m_playing = true; m_paused = false; m_time = m_toEmit = 0f; }
	}

	internal static partial class EngineSystems
	{
		static partial void ParticleStep(float dt) { foreach (ParticleSystem ps in Object.FindObjectsOfType(typeof(ParticleSystem))) ps.Step(dt); }
	}
}
