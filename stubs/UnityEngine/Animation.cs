// Stand-in for the Unity engine: Unity 4's legacy Animation (Animation, AnimationState, AnimationClip, AnimationEvent).
// No poses: states keep time, weight and wrap; clip events are sent to the GameObject as messages at their time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// PingPong (4) is missing here, while Unity's WrapMode has it between Loop and ClampForever.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0 }

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public AnimationClip() { }
		// The stand-in's own: the host makes its clips with a name and a length in seconds.
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public sealed class AnimationState : TrackedReference
	{
		float m_Weight, m_Target, m_Fade;
		bool m_StopAtZero;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public float weight { get { return m_Weight; } set { m_Weight = m_Target = value; m_Fade = 0f; m_StopAtZero = false; } }
		public bool enabled { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }

		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
		internal void Stop() { enabled = false; time = 0f; m_Fade = 0f; m_StopAtZero = false; }
		internal void FadeTo(float target, float length, bool stop)
		{
			if (!enabled) { enabled = true; m_Weight = 0f; }
			if (length <= 0f) { weight = target; if (stop && target <= 0f) Stop(); return; }
			m_Target = target; m_StopAtZero = stop; m_Fade = Math.Abs(target - m_Weight) / length;
		}

		internal void Step(float dt, GameObject go)
		{
			if (m_Fade > 0f) m_Weight = m_Weight < m_Target ? Math.Min(m_Target, m_Weight + m_Fade * dt) : Math.Max(m_Target, m_Weight - m_Fade * dt);
			if (m_StopAtZero && m_Weight <= 0f) { Stop(); return; }
			float len = length, prev = time, t = prev + dt * speed;
			if (wrapMode == WrapMode.Loop && len > 0f)
			{
				for (; t >= len; t -= len, prev = 0f) Fire(go, prev, len, true);
				time = t; Fire(go, prev, t, false);
			}
			else if (t >= len)
			{
				if (wrapMode == WrapMode.ClampForever) time = len; else Stop();
				if (prev < len) Fire(go, prev, len, true);
			}
			else { time = t; Fire(go, prev, t, false); }
		}

		// Events in [a, b) (or [a, b] at the clip's end) go to the GameObject, with their string parameter if any.
		void Fire(GameObject go, float a, float b, bool toEnd)
		{
			if (clip == null) return;
			foreach (AnimationEvent e in clip.m_Events.ToArray())
				if (go != null && e.time >= a && (e.time < b || toEnd && e.time <= b))
				{
					// Only the string parameter is passed, or nothing at all. Unity also passes an
					// event's float, int or object parameter, or the event itself, to suit the
					// receiver's signature. A missing receiver is silently ignored here, while
					// Unity logs an error for it.
					if (e.stringParameter != null) go.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
					else go.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		WrapMode m_Wrap;
		bool m_Started;
		public bool playAutomatically { get; set; } = true;
		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public WrapMode wrapMode { get { return m_Wrap; } set { m_Wrap = value; foreach (AnimationState s in m_States) s.wrapMode = value; } }
		public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			m_Started = true; // the automatic play came first in Unity (on enable): a script's Play before the first step wins
			foreach (AnimationState o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			s.enabled = true; s.weight = 1f;
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			foreach (AnimationState o in m_States) if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) o.FadeTo(0f, fadeLength, true);
			s.FadeTo(1f, fadeLength, false);
		}
		public void Blend(string animation) { Blend(animation, 1f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength) { AnimationState s = this[animation]; if (s != null) s.FadeTo(targetWeight, fadeLength, false); }
		public void Stop() { foreach (AnimationState s in m_States) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		/// <summary>
		/// Does nothing in this stub, which has no poses, while Unity applies the current poses of
		/// the enabled states at once.
		/// </summary>
		public void Sample() { }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_Wrap });
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			float a = firstFrame / clip.frameRate, b = Math.Min(lastFrame / clip.frameRate, clip.length);
			AnimationClip c = new AnimationClip(newName, Math.Max(0f, b - a)) { frameRate = clip.frameRate, wrapMode = clip.wrapMode };
			foreach (AnimationEvent e in clip.m_Events)
				if (e.time >= a && e.time <= b) c.AddEvent(new AnimationEvent { time = e.time - a, functionName = e.functionName, stringParameter = e.stringParameter });
			AddClip(c, newName);
		}

		internal void Step(float dt)
		{
			if (!m_Started) { m_Started = true; if (playAutomatically && m_Clip != null) Play(); }
			foreach (AnimationState s in m_States.ToArray()) if (s.enabled && this != null) s.Step(dt, gameObject);
		}

		internal override void OnCloned(Func<Object, Object> remap) { m_States = m_States.ConvertAll(s => s.Copy()); m_Started = false; }
	}

	internal static partial class EngineSystems
	{
		static partial void AnimationStep(float dt)
		{
			foreach (Animation a in Object.FindObjectsOfType(typeof(Animation)))
				if (a != null && a.enabled && a.gameObject.activeInHierarchy) a.Step(dt);
		}
	}
}
