// Stand-in for Unity 4's audio (AudioSource, AudioClip, AudioListener). No sound is made: a source keeps its play state
// and time, which runs (times pitch) for its clip's length unless it loops.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Host-only constructor (not Unity's API): Unity makes clips from imported assets.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_playing, m_paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public void Play() { if (m_paused) m_paused = false; else { time = 0f; m_playing = clip != null; } }
		public void Stop() { m_playing = m_paused = false; time = 0f; }
		public void Pause() { m_paused = m_playing; }

		internal void Step(float dt)
		{
			if (!isPlaying || AudioListener.pause || !enabled || !gameObject.activeInHierarchy) return;
			if (clip == null) { Stop(); return; }
			time += dt * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length; else Stop();
		}
	}

	internal static partial class EngineSystems
	{
		static partial void AudioStep(float dt) { foreach (AudioSource s in Object.FindObjectsOfType(typeof(AudioSource))) s.Step(dt); }
	}
}
