// Stand-in for the Unity engine: Unity 4's Collider, SphereCollider and PhysicMaterial. A Collider is an axis-aligned
// box (a unit cube scaled by its transform unless the host set size/center); a SphereCollider is a sphere.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public class Collider : Component
	{
		PhysicMaterial m_Shared, m_Inst;
		public bool isTrigger { get; set; }
		// As in Unity, reading gives the collider's own copy of its material (or of the default one), named "<name> (Instance)".
		public PhysicMaterial material
		{
			get
			{
				PhysicMaterial shared = m_Shared ?? new PhysicMaterial("Default"); // no material: an instance of the default one
				if (m_Inst == null)
					m_Inst = new PhysicMaterial(shared.name + " (Instance)") { dynamicFriction = shared.dynamicFriction, staticFriction = shared.staticFriction, bounciness = shared.bounciness };
				return m_Inst;
			}
			set { m_Shared = value; m_Inst = null; }
		}
		// The stand-in's own (host-set, not Unity's): box size and centre in local units (Unity's BoxCollider isn't used by the code).
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		internal PhysicMaterial Mat { get { return m_Inst ?? m_Shared; } }
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}
}
