// Stand-in for Unity's colliders and CharacterController: simple world-space shapes (rounded oriented boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	// Every shape is an oriented box core (half extents h, may be flat or a point) grown by a radius r:
	// a box has r = 0, a sphere h = 0, a capsule a segment core.
	internal struct Shape
	{
		public Vector3 c, h; public Quaternion q, qi; public float r;
		public Shape(Vector3 c, Quaternion q, Vector3 h, float r) { this.c = c; this.q = q; qi = Quaternion.Inverse(q); this.h = h; this.r = r; }
		public Vector3 Closest(Vector3 p)
		{
			Vector3 l = qi * (p - c);
			return c + q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
		}
		public Shape Moved(Vector3 d) { Shape s = this; s.c += d; return s; }
		public float thickness { get { return Mathf.Min(h.x, Mathf.Min(h.y, h.z)) + r; } }
		public Bounds bounds
		{
			get
			{
				Vector3 ax = Abs(q * new Vector3(h.x, 0f, 0f)), ay = Abs(q * new Vector3(0f, h.y, 0f)), az = Abs(q * new Vector3(0f, 0f, h.z));
				return new Bounds(c, (ax + ay + az + Vector3.one * r) * 2f);
			}
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

		// Capsule along local axis dir (0 x, 1 y, 2 z) of transform t.
		internal static Shape Capsule(Transform t, Vector3 center, float radius, float height, int dir)
		{
			Vector3 s = t.lossyScale;
			float axisScale = Mathf.Abs(s[dir]), r = radius * MaxAbs(s[(dir + 1) % 3], s[(dir + 2) % 3]);
			Vector3 h = Vector3.zero;
			h[dir] = Mathf.Max(0f, height * axisScale * 0.5f - r);
			return new Shape(t.TransformPoint(center), t.rotation, h, r);
		}
	}

	public class Collider : Component
	{
		bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds { get { return GetShape().bounds; } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, 0f, maxDistance, out hitInfo); }

		internal virtual Shape GetShape() { return new Shape(transform.position, transform.rotation, Shape.Abs(transform.lossyScale) * 0.5f, 0f); }
		internal bool live { get { return !destroyed && enabledValue && gameObject != null && !gameObject.destroyed && gameObject.activeInHierarchy; } }

		internal bool Cast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (!Physics.RayShape(GetShape(), origin, dir, radius, out float t, out Vector3 n) || t > maxDistance) return false;
			hit = new RaycastHit(origin + dir * t - n * radius, n, t, this);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Shape GetShape()
		{
			Transform t = transform;
			return new Shape(t.TransformPoint(center), t.rotation, Shape.Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f, 0f);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Shape GetShape()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			return new Shape(t.TransformPoint(center), t.rotation, Vector3.zero, Mathf.Abs(radius) * Mathf.Max(Shape.MaxAbs(s.x, s.y), Mathf.Abs(s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Shape GetShape() { return Shape.Capsule(transform, center, radius, height, Mathf.Clamp(direction, 0, 2)); }
	}

	// Treated as the box of its mesh's bounds (a unit box without a mesh).
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		internal override Shape GetShape()
		{
			Transform t = transform;
			Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
			return new Shape(t.TransformPoint(b.center), t.rotation, Shape.Abs(Vector3.Scale(b.size, t.lossyScale)) * 0.5f, 0f);
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public float slopeLimit { get; set; } = 45f;
		/// <summary>
		/// Move in this stub never reads this, so the controller does not climb steps up to this
		/// height as Unity's does.
		/// </summary>
		public float stepOffset { get; set; } = 0.3f;
		/// <summary>
		/// Move here does not use this either, whereas in Unity it sets how deep other colliders
		/// may sink into the controller.
		/// </summary>
		public float skinWidth { get; set; } = 0.08f;
		public float minMoveDistance { get; set; }
		[NonSerialized] bool grounded;
		[NonSerialized] Vector3 lastVelocity;
		[NonSerialized] CollisionFlags lastFlags;
		[NonSerialized] float fallSpeed;
		public bool isGrounded { get { return grounded; } }
		public Vector3 velocity { get { return lastVelocity; } }
		public CollisionFlags collisionFlags { get { return lastFlags; } }

		internal override Shape GetShape() { return Shape.Capsule(transform, center, radius, height, 1); }

		/// <summary>
		/// Nothing here checks that the controller is enabled or its GameObject active, so an
		/// inactive controller still moves, whereas Unity reports an error and leaves it in place.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Transform self = transform;
			Vector3 start = self.position, remaining = motion;
			CollisionFlags flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			var own = new List<Collider> { this };
			Func<Physics.Entry, bool> skip = e => e.c.transform.IsChildOf(self);
			if (motion.magnitude >= minMoveDistance)
			{
				List<Physics.Entry> others = Physics.Entries();
				Physics.Depenetrate(own, others, skip, self);
				float travelled = 0f;
				for (int i = 0; i < 4 && remaining.sqrMagnitude > 1e-12f; i++)
				{
					Physics.Contact hit = Physics.Sweep(own, others, remaining, skip);
					self.position += remaining * hit.t;
					travelled += remaining.magnitude * hit.t;
					if (hit.collider == null) break;
					Vector3 n = hit.normal;
					flags |= n.y > 0.1f ? CollisionFlags.Below : n.y < -0.1f ? CollisionFlags.Above : CollisionFlags.Sides;
					hits.Add(new ControllerColliderHit { controller = this, collider = hit.collider, point = hit.point, normal = n, moveDirection = motion.normalized, moveLength = travelled });
					remaining *= 1f - hit.t;
					// Too steep to walk up: slide along it as along a wall.
					if (n.y > 0.1f && Vector3.Angle(n, Vector3.up) > slopeLimit && remaining.y >= 0f) { n.y = 0f; n.Normalize(); }
					float into = Vector3.Dot(remaining, n);
					if (into < 0f) remaining -= n * into;
				}
			}
			lastFlags = flags;
			grounded = (flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime;
			lastVelocity = dt > 0f ? (self.position - start) / dt : Vector3.zero;
			foreach (ControllerColliderHit h in hits) Messages.Send(gameObject, "OnControllerColliderHit", h);
			return flags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			fallSpeed = grounded ? Physics.gravity.y * dt : fallSpeed + Physics.gravity.y * dt;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * dt);
			if (grounded) fallSpeed = 0f;
			return grounded;
		}
	}
}
