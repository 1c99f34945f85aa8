// Stand-in for the Unity engine: Unity 4's Rigidbody, integrated each fixed step by Physics (explicit Euler;
// forces added between steps apply at the next step, as in Unity).
using System;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }

	public sealed class Rigidbody : Component
	{
		Vector3 m_Acc, m_DV, m_AngAcc, m_DW;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		/// <summary>
		/// This stub only stores the mode, because its collisions are plain overlap tests. Unity's
		/// Continuous mode sweeps fast bodies against static colliders.
		/// </summary>
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { Add(ref m_Acc, ref m_DV, force, mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		/// <summary>
		/// Torque is scaled by 1/mass only. Unity divides it by the body's inertia tensor instead.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { Add(ref m_AngAcc, ref m_DW, torque, mode); }

		void Add(ref Vector3 acc, ref Vector3 dv, Vector3 f, ForceMode m)
		{
			if (m == ForceMode.Force || m == ForceMode.Impulse) f = f * (1f / mass);
			if (m == ForceMode.Force || m == ForceMode.Acceleration) acc += f; else dv += f;
		}

		internal void Integrate(float dt)
		{
			Vector3 v = velocity + m_DV + (m_Acc + (useGravity ? Physics.gravity : Vector3.zero)) * dt, w = angularVelocity + m_DW + m_AngAcc * dt;
			m_Acc = m_DV = m_AngAcc = m_DW = Vector3.zero;
			if (isKinematic) return;
			int c = (int)constraints;
			v = Free(v * Math.Max(0f, 1f - drag * dt), c);
			w = Free(w * Math.Max(0f, 1f - angularDrag * dt), c >> 3);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			velocity = v; angularVelocity = w;
			transform.position += v * dt;
			if (w.sqrMagnitude > 0f) transform.RotateAround(transform.position, w, w.magnitude * dt * Mathf.Rad2Deg);
		}

		static Vector3 Free(Vector3 v, int c) { return new Vector3((c & 2) != 0 ? 0f : v.x, (c & 4) != 0 ? 0f : v.y, (c & 8) != 0 ? 0f : v.z); }
	}
}
