// Stand-in for Unity's physics: Rigidbody, Physics queries, contacts and the trigger/collision messages of each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal; float m_Distance; Collider m_Collider;
		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider) { m_Point = point; m_Normal = normal; m_Distance = distance; m_Collider = collider; }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		// As in Unity: the Rigidbody's Transform when the collider belongs to one, else the collider's.
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal; internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Rigidbody : Component
	{
		[NonSerialized] Vector3 v, w;
		[NonSerialized] bool sleeping;
		[NonSerialized] internal Vector3 impactVelocity;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		/// <summary>
		/// Nothing reads interpolation or collisionDetectionMode, so both are stored only; in Unity
		/// they smooth the Transform between physics steps and choose continuous collision
		/// detection.
		/// </summary>
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 velocity { get { return v; } set { v = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return w; } set { w = value; sleeping = false; } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		/// <summary>
		/// This reads and writes the Transform directly, so a new position shows at once; in Unity,
		/// setting Rigidbody.position updates the Transform only after the next physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// This takes the center of the colliders' combined bounds, or the Transform's position
		/// when there are no colliders; Unity computes the center of mass from the colliders'
		/// shapes.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return ColliderBounds(out Bounds b) ? b.center : transform.position; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// The velocity changes at once, during the call; Unity gathers added forces and
			// applies them in the next physics step, so its velocity reads the same until that
			// step runs.
			velocity += force * Scale(mode, mass);
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			// Box inertia from the colliders' bounds (a unit cube without colliders), about the body's local axes.
			Vector3 e = ColliderBounds(out Bounds b) ? b.extents : Vector3.one * 0.5f;
			bool useMass = mode == ForceMode.Force || mode == ForceMode.Impulse;
			Vector3 inertia = useMass ? new Vector3(e.y * e.y + e.z * e.z, e.x * e.x + e.z * e.z, e.x * e.x + e.y * e.y) * (mass / 3f) : Vector3.one;
			Quaternion q = transform.rotation;
			Vector3 local = Quaternion.Inverse(q) * torque * Scale(mode, 1f);
			local = new Vector3(local.x / Mathf.Max(inertia.x, 1e-4f), local.y / Mathf.Max(inertia.y, 1e-4f), local.z / Mathf.Max(inertia.z, 1e-4f));
			angularVelocity += q * local;
		}
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			// Linear falloff from the explosion to the nearest point of the body; the push comes from a point
			// moved down by upwardsModifier, which lifts the body; nothing beyond the radius (radius 0: no falloff).
			Vector3 center = worldCenterOfMass, near = center;
			float best = float.MaxValue;
			foreach (Collider c in Colliders())
			{
				Shape s = c.GetShape();
				Vector3 p = s.Closest(explosionPosition), d = explosionPosition - p;
				if (d.magnitude > s.r) p += d.normalized * s.r; else p = explosionPosition;
				float dist = (p - explosionPosition).magnitude;
				if (dist < best) { best = dist; near = p; }
			}
			float distance = (near - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = center - (explosionPosition - Vector3.up * upwardsModifier);
			AddForce((dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up) * explosionForce * falloff, mode);
		}
		/// <summary>
		/// This sets the Transform at once; in Unity, MovePosition and MoveRotation move the body
		/// during the next physics step, with interpolation if it is enabled.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { sleeping = true; v = w = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		/// <summary>
		/// Only Sleep sets this flag, so a body never falls asleep on its own here; in Unity, a
		/// body whose energy stays below its sleep threshold goes to sleep.
		/// </summary>
		public bool IsSleeping() { return sleeping; }

		static float Scale(ForceMode mode, float m)
		{
			float dt = Time.fixedDeltaTime, inv = m > 0f ? 1f / m : 0f;
			switch (mode)
			{
				case ForceMode.Force: return dt * inv;
				case ForceMode.Acceleration: return dt;
				case ForceMode.Impulse: return inv;
				default: return 1f;
			}
		}

		internal List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (Transform t in transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (c is Collider col && col.live && col.attachedRigidbody == this) list.Add(col);
			return list;
		}
		bool ColliderBounds(out Bounds b)
		{
			b = default(Bounds);
			List<Collider> cs = Colliders();
			for (int i = 0; i < cs.Count; i++) if (i == 0) b = cs[i].bounds; else b.Encapsulate(cs[i].bounds);
			return cs.Count > 0;
		}

		void Constrain()
		{
			RigidbodyConstraints k = constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
		}

		internal void Integrate(float dt, List<Physics.Entry> others)
		{
			impactVelocity = v;
			if (isKinematic || sleeping) return;
			if (useGravity) v += Physics.gravity * dt;
			v *= 1f / (1f + drag * dt);
			w *= 1f / (1f + angularDrag * dt);
			Constrain();
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			impactVelocity = v;
			Transform self = transform;
			List<Collider> own = detectCollisions ? Colliders().Where(c => !c.isTrigger).ToList() : new List<Collider>();
			Func<Physics.Entry, bool> skip = e => e.rb == this;
			if (own.Count > 0) Physics.Depenetrate(own, others, skip, self);
			Vector3 disp = v * dt;
			for (int i = 0; i < 4 && disp.sqrMagnitude > 1e-14f; i++)
			{
				Physics.Contact hit = own.Count > 0 ? Physics.Sweep(own, others, disp, skip) : new Physics.Contact { t = 1f };
				self.position += disp * hit.t;
				if (hit.collider == null) break;
				Vector3 n = hit.normal;
				float vn = Vector3.Dot(v, n);
				if (vn < 0f)
				{
					// Stop against the surface, with Coulomb friction (Unity's default material: 0.6) on what is left.
					v -= n * vn;
					float drop = -vn * 0.6f, speed = v.magnitude;
					v = speed <= drop ? Vector3.zero : v * ((speed - drop) / speed);
				}
				disp *= 1f - hit.t;
				float dn = Vector3.Dot(disp, n);
				if (dn < 0f) disp -= n * dn;
				Constrain();
			}
			if (w.sqrMagnitude > 1e-12f) self.rotation = Quaternion.AngleAxis(w.magnitude * Mathf.Rad2Deg * dt, w) * self.rotation;
			Physics.Refresh(others, this);
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		const float Skin = 0.001f, ContactOffset = 0.01f;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static readonly bool[,] layerIgnore = new bool[32, 32];
		static readonly HashSet<long> pairIgnore = new HashSet<long>();
		static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
		static List<Entry> stepEntries;

		class Pair { public Collider a, b; public bool trigger; public Vector3 point, normal; }
		// A collider with its shape, bounds and body, taken once per step (or per CharacterController.Move).
		internal class Entry { public Collider c; public Shape s; public Bounds b; public Rigidbody rb; }
		internal struct Contact { public Collider collider; public Vector3 normal, point; public float t; }

		internal static void ResetState()
		{
			Array.Clear(layerIgnore, 0, layerIgnore.Length);
			pairIgnore.Clear(); pairs.Clear(); stepEntries = null;
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		// Ignoring ----------------------------------------------------------------------------------------

		static long Key(Object a, Object b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x; }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			if (ignore) pairIgnore.Add(Key(collider1, collider2)); else pairIgnore.Remove(Key(collider1, collider2));
		}
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { layerIgnore[layer1 & 31, layer2 & 31] = layerIgnore[layer2 & 31, layer1 & 31] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return layerIgnore[layer1 & 31, layer2 & 31]; }
		static bool Ignored(Collider a, Collider b) { return layerIgnore[a.gameObject.layer & 31, b.gameObject.layer & 31] || pairIgnore.Contains(Key(a, b)); }

		// Queries -----------------------------------------------------------------------------------------

		static List<Collider> Live()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider col && col.live) list.Add(col);
			return list;
		}
		static bool InMask(Collider c, int mask) { return ((1 << (c.gameObject.layer & 31)) & mask) != 0; }

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool all)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Live())
			{
				if (!InMask(c, layerMask) || !c.Cast(origin, dir, radius, maxDistance, out RaycastHit h)) continue;
				if (all || hits.Count == 0) hits.Add(h);
				else if (h.distance < hits[0].distance) hits[0] = h;
			}
			return hits;
		}
		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo) { hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit); return hits.Count > 0; }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, 0f, distance, layerMask, false).Count > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return First(Cast(origin, direction, 0f, distance, layerMask, false), out hitInfo); }
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, 0f, distance, layerMask, true).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return First(Cast(origin, direction, radius, distance, layerMask, false), out hitInfo); }
		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(ray.origin, ray.direction, radius, distance, layerMask, false).Count > 0; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, radius, distance, layerMask, true).ToArray(); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCastAll(ray.origin, radius, ray.direction, distance, layerMask); }

		// A capsule cast is the nearest of sphere casts from both ends and the middle of the capsule's segment.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return CapsuleCast(point1, point2, radius, direction, out RaycastHit _, distance, layerMask); }
		/// <summary>
		/// This samples three sphere casts rather than sweeping the whole capsule as Unity does, so
		/// a thin collider that passes between the sample points can be missed.
		/// </summary>
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Vector3 p in new[] { point1, (point1 + point2) * 0.5f, point2 }) hits.AddRange(Cast(p, direction, radius, distance, layerMask, false));
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return First(hits, out hitInfo);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var found = new List<Collider>();
			foreach (Collider c in Live())
			{
				if (!InMask(c, layerMask)) continue;
				Shape s = c.GetShape();
				if ((s.Closest(position) - position).magnitude <= s.r + radius) found.Add(c);
			}
			return found.ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		// Geometry ----------------------------------------------------------------------------------------

		// Ray (unit direction) against a shape grown by inflate; a ray starting inside finds nothing, as in Unity.
		internal static bool RayShape(Shape s, Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
		{
			t = 0f; normal = Vector3.zero;
			Vector3 o = s.qi * (origin - s.c), d = s.qi * dir, n = Vector3.zero;
			float R = s.r + inflate;
			int flat = (s.h.x > 1e-6f ? 0 : 1) + (s.h.y > 1e-6f ? 0 : 1) + (s.h.z > 1e-6f ? 0 : 1);
			if (s.r <= 0f || flat < 2)
			{
				// Slab test; a box swept by a sphere is taken as the box grown by the radius.
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float hi = s.h[i] + R;
					if (Mathf.Abs(d[i]) < 1e-9f) { if (Mathf.Abs(o[i]) > hi) return false; continue; }
					float t1 = (-hi - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					tmax = Mathf.Min(tmax, t2);
					if (tmin > tmax) return false;
				}
				if (axis < 0 || tmin < 0f) return false;
				t = tmin; n[axis] = d[axis] > 0f ? -1f : 1f;
			}
			else
			{
				// Capsule (segment a-b, radius R) or sphere (a = b).
				Vector3 a = -s.h, b = s.h;
				if ((ClosestOnSegment(o, a, b) - o).sqrMagnitude < R * R) return false;
				bool hit = false; t = float.MaxValue;
				Vector3 ab = b - a, ao = o - a;
				float abab = Vector3.Dot(ab, ab);
				if (abab > 1e-12f)
				{
					float abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
					float A = abab - abd * abd, B = abab * Vector3.Dot(ao, d) - abao * abd, C = abab * Vector3.Dot(ao, ao) - abao * abao - R * R * abab;
					float disc = B * B - A * C;
					if (A > 1e-9f && disc >= 0f)
					{
						float tc = (-B - Mathf.Sqrt(disc)) / A, along = abao + tc * abd;
						if (tc >= 0f && along >= 0f && along <= abab) { t = tc; hit = true; }
					}
				}
				foreach (Vector3 e in new[] { a, b })
				{
					Vector3 m = o - e;
					float bb = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - R * R, disc = bb * bb - cc;
					if (disc < 0f) continue;
					float ts = -bb - Mathf.Sqrt(disc);
					if (ts >= 0f && ts < t) { t = ts; hit = true; }
				}
				if (!hit) return false;
				Vector3 p = o + d * t;
				n = (p - ClosestOnSegment(p, a, b)).normalized;
			}
			normal = s.q * n;
			return true;
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l = Vector3.Dot(ab, ab);
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// Distance between the cores of two shapes by alternating projections (exact when one core is a point).
		internal static float CoreDistance(Shape a, Shape b, out Vector3 pa, out Vector3 pb)
		{
			pa = a.c; pb = b.Closest(pa);
			for (int i = 0; i < 32; i++)
			{
				Vector3 na = a.Closest(pb), nb = b.Closest(na);
				bool done = (na - pa).sqrMagnitude < 1e-12f && (nb - pb).sqrMagnitude < 1e-12f;
				pa = na; pb = nb;
				if (done) break;
			}
			return (pa - pb).magnitude;
		}

		// Separating normal (pointing from b to a) and the gap between the surfaces (negative when overlapping).
		static float Separation(Shape a, Shape b, out Vector3 normal, out Vector3 point)
		{
			float d = CoreDistance(a, b, out Vector3 pa, out Vector3 pb);
			if (d > 1e-5f)
			{
				normal = (pa - pb) / d;
				point = (pa - normal * a.r + pb + normal * b.r) * 0.5f;
				return d - a.r - b.r;
			}
			// Cores intersect: take the axis of least overlap of the two boxes' bounds.
			Bounds ba = a.bounds, bb = b.bounds;
			float best = float.MaxValue; normal = Vector3.up;
			for (int i = 0; i < 3; i++)
			{
				float up = bb.max[i] - ba.min[i], down = ba.max[i] - bb.min[i];
				Vector3 n = Vector3.zero;
				if (up < best) { best = up; n[i] = 1f; normal = n; }
				if (down < best) { best = down; n[i] = -1f; normal = n; }
			}
			point = pa;
			return -best;
		}

		internal static List<Entry> Entries()
		{
			if (stepEntries != null) return stepEntries;
			return Live().Select(MakeEntry).ToList();
		}
		static Entry MakeEntry(Collider c) { Shape s = c.GetShape(); return new Entry { c = c, s = s, b = s.bounds, rb = c.attachedRigidbody }; }
		internal static void Refresh(List<Entry> entries, Rigidbody moved)
		{
			foreach (Entry e in entries) if (ReferenceEquals(e.rb, moved)) { e.s = e.c.GetShape(); e.b = e.s.bounds; }
		}
		static bool Blocks(Collider a, Entry e, Func<Entry, bool> skip) { return !e.c.isTrigger && !skip(e) && !Ignored(a, e.c); }

		internal static void Depenetrate(List<Collider> own, List<Entry> others, Func<Entry, bool> skip, Transform mover)
		{
			for (int pass = 0; pass < 2; pass++)
				foreach (Collider a in own)
				{
					Shape sa = a.GetShape();
					Bounds ba = sa.bounds;
					foreach (Entry e in others)
					{
						if (!ba.Intersects(e.b) || !Blocks(a, e, skip)) continue;
						float gap = Separation(sa, e.s, out Vector3 n, out Vector3 _);
						if (gap < -1e-4f) { mover.position += n * (Skin * 0.5f - gap); sa = a.GetShape(); ba = sa.bounds; }
					}
				}
		}

		// Earliest contact (fraction t of disp) of the moving colliders with the blocking ones; t = 1 when free.
		internal static Contact Sweep(List<Collider> own, List<Entry> others, Vector3 disp, Func<Entry, bool> skip)
		{
			var best = new Contact { t = 1f };
			float len = disp.magnitude;
			if (len < 1e-7f) return best;
			foreach (Collider a in own)
			{
				Shape sa = a.GetShape();
				Bounds swept = sa.bounds;
				swept.Encapsulate(sa.Moved(disp).bounds);
				swept.Expand(Skin * 4f);
				foreach (Entry e in others)
				{
					if (!swept.Intersects(e.b) || !Blocks(a, e, skip)) continue;
					Shape sb = e.s;
					float gap = Separation(sa, sb, out Vector3 n0, out Vector3 p0);
					if (gap < Skin)
					{
						// Already touching: blocks only a move into it.
						if (Vector3.Dot(disp, n0) < 0f && best.t > 0f) best = new Contact { collider = e.c, normal = n0, point = p0, t = 0f };
						continue;
					}
					int steps = Mathf.Clamp(Mathf.CeilToInt(len * best.t / Mathf.Max(0.005f, sa.thickness + sb.thickness)), 1, 200);
					float prev = 0f;
					for (int k = 1; k <= steps; k++)
					{
						float t = best.t * k / steps;
						if (Separation(sa.Moved(disp * t), sb, out Vector3 _, out Vector3 _) >= Skin) { prev = t; continue; }
						float lo = prev, hi = t;
						for (int it = 0; it < 14; it++)
						{
							float mid = (lo + hi) * 0.5f;
							if (Separation(sa.Moved(disp * mid), sb, out Vector3 _, out Vector3 _) >= Skin) lo = mid; else hi = mid;
						}
						Separation(sa.Moved(disp * lo), sb, out Vector3 n, out Vector3 p);
						best = new Contact { collider = e.c, normal = n, point = p, t = lo };
						break;
					}
				}
			}
			return best;
		}

		// The fixed step ----------------------------------------------------------------------------------

		internal static void Step(float dt)
		{
			var bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
			List<Entry> entries = Entries();
			stepEntries = entries;
			try { foreach (Rigidbody rb in bodies) if (!rb.destroyed) rb.Integrate(dt, entries); }
			finally { stepEntries = null; }
			DetectPairs(entries.Where(e => e.c.live).ToList());
		}

		static void DetectPairs(List<Entry> live)
		{
			var now = new Dictionary<long, Pair>();
			bool[] dynamic = live.Select(e => e.rb != null || e.c is CharacterController).ToArray();
			for (int i = 0; i < live.Count; i++)
			{
				if (!dynamic[i]) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (i == j || dynamic[j] && j < i) continue;
					Entry ea = live[i], eb = live[j];
					Collider a = ea.c, b = eb.c;
					Rigidbody ra = ea.rb, rb = eb.rb;
					Bounds ba = ea.b;
					ba.Expand(ContactOffset * 2f);
					if (!ba.Intersects(eb.b)) continue;
					if (ra != null && ra == rb || ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions || Ignored(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
					float gap = Separation(ea.s, eb.s, out Vector3 n, out Vector3 p);
					if (trigger ? gap >= 0f : gap > ContactOffset) continue;
					now[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger, normal = n, point = p };
				}
			}
			Dictionary<long, Pair> before = pairs;
			pairs = now;
			foreach (var kv in before)
			{
				Pair old = kv.Value;
				if (now.TryGetValue(kv.Key, out Pair cur) && cur.trigger == old.trigger) continue;
				Send(old, "Exit");   // a destroyed or disabled member: dropped without Exit (Send)
			}
			foreach (var kv in now)
				Send(kv.Value, before.TryGetValue(kv.Key, out Pair old) && old.trigger == kv.Value.trigger ? "Stay" : "Enter");
		}

		static void Send(Pair p, string phase)
		{
			if (!p.a.live || !p.b.live) return;	// destroyed, switched off or deactivated, also by an earlier message of this step
			if (p.trigger) { SendTo(p.a, "OnTrigger" + phase, p.b); SendTo(p.b, "OnTrigger" + phase, p.a); return; }
			SendTo(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b, p.point, p.normal));
			SendTo(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a, p.point, -p.normal));
		}

		static Collision MakeCollision(Collider self, Collider other, Vector3 point, Vector3 normal)
		{
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			Vector3 vs = rs != null ? rs.impactVelocity : Vector3.zero, vo = ro != null ? ro.impactVelocity : Vector3.zero;
			// The Collision carries a single contact point for each pair; Unity can report several
			// contacts for one collision, such as the corners of a box resting on a plane.
			return new Collision
			{
				collider = other, relativeVelocity = vo - vs,
				contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_This = self, m_Other = other } }
			};
		}

		static void SendTo(Collider c, string message, object arg)
		{
			if (c.gameObject == null || c.gameObject.destroyed) return;
			Messages.Send(c.gameObject, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject && !rb.gameObject.destroyed) Messages.Send(rb.gameObject, message, arg);
		}
	}
}
