// Stand-in for the Unity engine: Unity 4's Physics module (Physics, RaycastHit, Collision, ContactPoint, ForceMode).
// Plain shapes (axis-aligned boxes, spheres): each fixed step bodies integrate, overlapping pairs send
// OnCollision*/OnTrigger* messages, and solid contacts push bodies out and stop their motion into the surface.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.Body : null; } }
		public Transform transform { get { Rigidbody b = rigidbody; return b != null ? b.transform : m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Body;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_RelVel;
		public Rigidbody rigidbody { get { return m_Body; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Body != null ? m_Body.transform : m_Collider.transform; } }
		public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : m_Collider.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelVel; } }
	}

	public class Physics
	{
		const float Slop = 0.001f, BounceThreshold = 2f;
		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		static List<Pair> s_Pairs = new List<Pair>();
		static Physics() { Host.s_resetHooks.Add(() => { s_Gravity = new Vector3(0f, -9.81f, 0f); s_Pairs.Clear(); }); }

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, -5); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool hit = false;
			foreach (Collider c in Live())
			{
				float t; Vector3 n;
				if ((1 << c.gameObject.layer & layerMask) == 0 || !RayHit(Of(c), origin, d, out t, out n) || t > distance) continue;
				distance = t; hit = true;
				hitInfo = new RaycastHit { m_Collider = c, point = origin + d * t, normal = n, distance = t };
			}
			return hit;
		}

		sealed class Pair { public Collider a, b; public Rigidbody ra, rb; public bool trigger; public Vector3 n, p, rel; }
		struct Shape { public Collider c; public Rigidbody r; public Vector3 o, h; public float rad; public bool Sph { get { return rad >= 0f; } } }

		static List<Collider> Live()
		{
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) if (c != null && c.gameObject.activeInHierarchy) l.Add(c);
			return l;
		}

		/// <summary>
		/// Every collider that is not a SphereCollider becomes a box of its size, and boxes stay
		/// axis-aligned in world space: only scale and centre are applied, not rotation. In Unity,
		/// a BoxCollider turns with its transform, and capsule and mesh colliders keep their own
		/// shapes.
		/// </summary>
		static Shape Of(Collider c)
		{
			Vector3 s = c.transform.lossyScale, a = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			Shape x = new Shape { c = c, r = c.Body, o = c.transform.TransformPoint(c.center), rad = -1f };
			SphereCollider sc = c as SphereCollider;
			if (sc != null) { x.rad = sc.radius * Math.Max(a.x, Math.Max(a.y, a.z)); x.h = new Vector3(x.rad, x.rad, x.rad); }
			else x.h = Vector3.Scale(a, c.size) * 0.5f;
			return x;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody))) if (r != null && r.gameObject.activeInHierarchy) r.Integrate(dt);
			List<Shape> s = Live().ConvertAll(Of);
			List<Pair> now = new List<Pair>();
			for (int i = 0; i < s.Count; i++)
				for (int j = i + 1; j < s.Count; j++)
				{
					Shape a = s[i], b = s[j];
					if (a.r == null && b.r == null || (object)a.r == b.r) continue;
					bool trig = a.c.isTrigger || b.c.isTrigger;
					if (!trig && !Dyn(a.r) && !Dyn(b.r)) continue;
					if (Math.Abs(a.o.x - b.o.x) > a.h.x + b.h.x + Slop || Math.Abs(a.o.y - b.o.y) > a.h.y + b.h.y + Slop || Math.Abs(a.o.z - b.o.z) > a.h.z + b.h.z + Slop) continue;
					Vector3 n, p; float depth;
					if (!Overlap(a, b, out n, out depth, out p)) continue;
					now.Add(new Pair { a = a.c, b = b.c, ra = a.r, rb = b.r, trigger = trig, n = n, p = p, rel = Vel(b.r) - Vel(a.r) });
					if (!trig) Resolve(a.r, b.r, n, depth, (Bounce(a.c) + Bounce(b.c)) * 0.5f);
				}
			List<Pair> old = s_Pairs;
			s_Pairs = now;
			foreach (Pair q in now)
			{
				int k = old.FindIndex(x => (object)x.a == q.a && (object)x.b == q.b || (object)x.a == q.b && (object)x.b == q.a);
				if (k >= 0) old.RemoveAt(k);
				Notify(q, k >= 0 ? "Stay" : "Enter");
			}
			foreach (Pair q in old) if (q.a != null && q.b != null) Notify(q, "Exit"); // none for a collider destroyed, as in Unity
		}

		static bool Dyn(Rigidbody r) { return r != null && !r.isKinematic; }
		static Vector3 Vel(Rigidbody r) { return Dyn(r) ? r.velocity : Vector3.zero; }
		static float Bounce(Collider c) { PhysicMaterial m = c.Mat; return m != null ? m.bounciness : 0f; }
		static float G(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Op(Vector3 a, Vector3 b, Func<float, float, float> f) { return new Vector3(f(a.x, b.x), f(a.y, b.y), f(a.z, b.z)); }

		// n: the contact normal pointing from b toward a; depth: penetration (negative when just touching).
		static bool Overlap(Shape a, Shape b, out Vector3 n, out float depth, out Vector3 p)
		{
			if (a.Sph && !b.Sph) { bool r = Overlap(b, a, out n, out depth, out p); n = -n; return r; }
			Vector3 q = Op(Op(b.o, a.o - a.h, Math.Max), a.o + a.h, Math.Min), d = a.Sph ? a.o - b.o : q - b.o;
			float m = d.magnitude;
			if (b.Sph && m > 1e-6f)
			{
				n = d * (1f / m);
				if (a.Sph) { depth = a.rad + b.rad - m; p = b.o + n * b.rad; }
				else { depth = b.rad - m; p = q; }
			}
			else
			{
				int k = 0; depth = float.MaxValue;
				for (int i = 0; i < 3; i++) { float o = G(a.h, i) + G(b.h, i) - Math.Abs(G(a.o, i) - G(b.o, i)); if (o < depth) { depth = o; k = i; } }
				float sg = G(a.o, k) >= G(b.o, k) ? 1f : -1f;
				n = new Vector3(k == 0 ? sg : 0f, k == 1 ? sg : 0f, k == 2 ? sg : 0f);
				p = (Op(a.o - a.h, b.o - b.h, Math.Max) + Op(a.o + a.h, b.o + b.h, Math.Min)) * 0.5f;
			}
			return depth > -Slop;
		}

		/// <summary>
		/// Only linear velocity along the contact normal changes here. Friction from the
		/// PhysicMaterial and the spin from an off-centre hit are never computed, unlike in Unity's
		/// solver.
		/// </summary>
		static void Resolve(Rigidbody ra, Rigidbody rb, Vector3 n, float depth, float e)
		{
			bool da = Dyn(ra), db = Dyn(rb);
			float wa = da ? (db ? rb.mass / (ra.mass + rb.mass) : 1f) : 0f, wb = db ? 1f - wa : 0f;
			if (depth > 0f) { if (da) ra.transform.position += n * (depth * wa); if (db) rb.transform.position -= n * (depth * wb); }
			float vn = Vector3.Dot(Vel(ra) - Vel(rb), n);
			if (vn >= 0f) return;
			float j = -vn * (1f + (vn < -BounceThreshold ? e : 0f));
			if (da) ra.velocity += n * (j * wa);
			if (db) rb.velocity -= n * (j * wb);
		}

		static bool RayHit(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 m = o - s.o;
			if (s.Sph)
			{
				float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.rad * s.rad, disc = b * b - c;
				t = disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
				n = (m + d * t).normalized;
				return c >= 0f && t >= 0f;
			}
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = G(m, i), di = G(d, i), hi = G(s.h, i);
				if (Math.Abs(di) < 1e-8f) { if (Math.Abs(oi) > hi) { t = 0f; return false; } continue; }
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > near) { near = t1; float sg = di > 0f ? -1f : 1f; n = new Vector3(i == 0 ? sg : 0f, i == 1 ? sg : 0f, i == 2 ? sg : 0f); }
				far = Math.Min(far, t2);
			}
			t = near;
			return near <= far && near >= 0f;
		}

		static void Notify(Pair q, string phase)
		{
			if (q.trigger) { Send(q.a, q.ra, "OnTrigger" + phase, q.b); Send(q.b, q.rb, "OnTrigger" + phase, q.a); return; }
			Send(q.a, q.ra, "OnCollision" + phase, Hit(q.b, q.rb, q.p, q.n, q.rel, phase));
			Send(q.b, q.rb, "OnCollision" + phase, Hit(q.a, q.ra, q.p, -q.n, -q.rel, phase));
		}

		static Collision Hit(Collider other, Rigidbody body, Vector3 p, Vector3 n, Vector3 rel, string phase)
		{
			ContactPoint[] cp = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint { m_Point = p, m_Normal = n, m_Other = other } };
			return new Collision { m_Collider = other, m_Body = body, m_Contacts = cp, m_RelVel = rel };
		}

		// To the collider's GameObject and, when the collider is on a child, to its rigidbody's GameObject too.
		static void Send(Collider c, Rigidbody r, string msg, object arg)
		{
			if (c == null || !c.gameObject.activeInHierarchy) return;
			GameObject g = c.gameObject;
			g.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			if (r != null && r.gameObject != g) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static partial class EngineSystems
	{
		static partial void PhysicsStep(float dt) { Physics.Step(dt); }
	}
}
