// Stand-in for the engine's physics (colliders, raycasts, character controller, rigidbodies, trigger and collision events): plain working replacement with no solver, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	// Every shape is an axis-aligned box around the transformed shape; a sphere is also tested as a sphere.
	public class Collider : Component {
		internal bool isEnabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		internal virtual float WorldRadius { get { return -1f; } }

		public Bounds bounds {
			get {
				Vector3 c = transform.TransformPoint(LocalCenter);
				float r = WorldRadius;
				if (r >= 0f) return new Bounds(c, Vector3.one * (2f * r));
				Vector3 s = transform.lossyScale, l = LocalSize;
				Vector3 e = new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), Math.Abs(s.z * l.z)) * 0.5f;
				Quaternion q = transform.rotation;
				Vector3 a = q * Vector3.right, b = q * Vector3.up, d = q * Vector3.forward;
				Vector3 ext = new Vector3(
					Math.Abs(a.x) * e.x + Math.Abs(b.x) * e.y + Math.Abs(d.x) * e.z,
					Math.Abs(a.y) * e.x + Math.Abs(b.y) * e.y + Math.Abs(d.y) * e.z,
					Math.Abs(a.z) * e.x + Math.Abs(b.z) * e.y + Math.Abs(d.z) * e.z);
				return new Bounds(c, ext * 2f);
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					var rb = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override float WorldRadius {
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize {
			// A capsule is handled as the box that encloses it, so its corners collide where
			// Unity's rounded capsule would not.
			get { Vector3 s = Vector3.one * (2f * radius); s[direction] = Math.Max(height, 2f * radius); return s; }
		}
	}

	public class CharacterController : Collider {
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;
		/// <summary>
		/// Move never reads slopeLimit or stepOffset, so this controller neither climbs steps nor
		/// refuses steep slopes, unlike Unity's CharacterController.
		/// </summary>
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		bool grounded;
		Bounds? left;   // where its last Move left it
		public bool isGrounded { get { return grounded; } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius); } }

		// Leaves colliders it overlaps, then moves axis by axis (y, x, z), stopping a skin short of any solid collider in the way.
		// A trigger it walked into that turned solid (a gate) lets it through, as before.
		public CollisionFlags Move(Vector3 motion) {
			var flags = CollisionFlags.None;
			Vector3 start = transform.position;
			Bounds b = bounds;
			var blockers = Physics.Live().Where(c => !c.isTrigger && !Physics.Related(this, c) && !Physics.Ignored(this, c)).Select(c => c.bounds).ToList();
			foreach (var o in blockers) {   // out of an overlap its last Move did not leave it in (it grew or was moved), the shortest way
				int axis;
				float depth;
				if (left != null && Physics.Penetration(left.Value, o, out axis, out depth) || !Physics.Penetration(b, o, out axis, out depth)) continue;
				Vector3 c = b.center;
				float sign = c[axis] < o.center[axis] ? -1f : 1f;
				c[axis] += sign * depth;
				b.center = c;
				flags |= axis != 1 ? CollisionFlags.Sides : (sign > 0f ? CollisionFlags.Below : CollisionFlags.Above);
			}
			foreach (int axis in new[] { 1, 0, 2 }) {
				float d = motion[axis];
				if (d == 0f) continue;
				if (Physics.Sweep(b, axis, ref d, blockers))
					flags |= axis != 1 ? CollisionFlags.Sides : (motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above);
				Vector3 c = b.center;
				c[axis] += d;
				b.center = c;
			}
			Vector3 moved = b.center - bounds.center;
			transform.position = start + moved;
			left = b;
			grounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool isKinematic;
		public bool useGravity = true;
		/// <summary>
		/// Simulate never uses centerOfMass or inertiaTensor, and there is no torque or angular
		/// drag here, while Unity's Rigidbody uses both in its rotation.
		/// </summary>
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor;
		internal Vector3 acceleration;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
	}

	/// <summary>
	/// The fields are only stored: nothing here pulls the bodies together, whereas Unity's
	/// SpringJoint applies a spring force toward connectedBody.
	/// </summary>
	public class SpringJoint : Component {
		public Rigidbody connectedBody;
		public float spring = 10f;
		public float damper = 0.2f;
		public float maxDistance;
	}

	public struct ContactPoint {
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
		/// <summary>
		/// This is always the collider's own transform, while Unity's Collision.transform gives the
		/// attached Rigidbody's transform when there is one, as RaycastHit.transform does here.
		/// </summary>
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform {
			get {
				if (collider == null) return null;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		const float Skin = 0.001f, Touch = 0.01f;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (var c in Live()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				Vector3 n;
				if (!Cast(c, ray, out t, out n) || t > distance || (found && t >= hitInfo.distance)) continue;
				found = true;
				hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
			}
			return found;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && SphereTouches(c, position, radius)).ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) {
			if (collider1 == null || collider2 == null) return;
			if (ignore) ignoredPairs.Add(Key(collider1, collider2)); else ignoredPairs.Remove(Key(collider1, collider2));
		}
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
			int k = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
		}

		internal static void Reset() {
			ignoredPairs.Clear();
			ignoredLayers.Clear();
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		// One physics step: integrate bodies, send trigger and collision events, stop bodies at solid colliders.
		internal static void Simulate(float dt) {
			var bodies = new List<Rigidbody>();
			foreach (var go in Engine.SceneObjects())
				if (go.activeSelf) foreach (var c in go.components) if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
			Separate(bodies, Live());   // contacts at the start of the step (a body a script moved into a collider) come first
			foreach (var rb in bodies) {
				if (rb.isKinematic) { rb.acceleration = Vector3.zero; continue; }
				rb.velocity += ((rb.useGravity ? gravity : Vector3.zero) + rb.acceleration) * dt;
				rb.acceleration = Vector3.zero;
				rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
				rb.transform.position += rb.velocity * dt;
				if (rb.angularVelocity != Vector3.zero)
					rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
			}

			var cols = Live();
			var moving = cols.Select(c => c is CharacterController || c.attachedRigidbody != null).ToArray();
			var now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if (!moving[i] && !moving[j]) continue;
					if (Related(a, b) || Ignored(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (Overlaps(a, b, trigger ? 0f : Touch)) now[Key(a, b)] = new[] { a, b };
				}
			// Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are ever sent; Unity also
			// sends OnTriggerStay, OnCollisionStay and OnCollisionExit.
			var sends = new List<Action>();
			foreach (var p in now) {
				if (touching.ContainsKey(p.Key)) continue;
				Collider a = p.Value[0], b = p.Value[1];
				if (a.isTrigger || b.isTrigger) {
					sends.Add(() => Deliver(a, "OnTriggerEnter", b));
					sends.Add(() => Deliver(b, "OnTriggerEnter", a));
				} else if (Dynamic(a) || Dynamic(b)) {
					Collision ca = Contact(a, b), cb = Contact(b, a);
					sends.Add(() => Deliver(a, "OnCollisionEnter", ca));
					sends.Add(() => Deliver(b, "OnCollisionEnter", cb));
				}
			}
			var alive = new HashSet<Collider>(cols);
			foreach (var p in touching) {
				Collider a = p.Value[0], b = p.Value[1];
				if (now.ContainsKey(p.Key) || !alive.Contains(a) || !alive.Contains(b) || !(a.isTrigger || b.isTrigger)) continue;
				sends.Add(() => Deliver(a, "OnTriggerExit", b));
				sends.Add(() => Deliver(b, "OnTriggerExit", a));
			}
			touching = now;

			Separate(bodies, cols);
			foreach (var s in sends) s();
		}

		// Pushes bodies out of solid colliders they overlap and stops their velocity into them.
		static void Separate(List<Rigidbody> bodies, List<Collider> cols) {
			foreach (var rb in bodies) {
				if (rb.isKinematic || rb.destroyed) continue;
				foreach (var mine in cols.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
					foreach (var other in cols) {
						if (other.isTrigger || Related(mine, other) || Ignored(mine, other) || other.attachedRigidbody == rb) continue;
						Bounds m = mine.bounds, o = other.bounds;
						int axis;
						float depth;
						if (!Penetration(m, o, out axis, out depth)) continue;
						float sign = m.center[axis] < o.center[axis] ? -1f : 1f;
						Vector3 push = Vector3.zero;
						push[axis] = sign * depth;
						rb.transform.position += push;
						Vector3 v = rb.velocity;
						if (v[axis] * sign < 0f) { v[axis] = 0f; rb.velocity = v; }
					}
			}
		}

		// Colliders on active scene objects, enabled and not destroyed.
		internal static List<Collider> Live() {
			var list = new List<Collider>();
			foreach (var go in Engine.SceneObjects())
				if (go.activeSelf) foreach (var c in go.components) if (c is Collider col && !col.destroyed && col.isEnabled) list.Add(col);
			return list;
		}
		static bool Dynamic(Collider c) { Rigidbody rb = c.attachedRigidbody; return rb != null && !rb.isKinematic; }
		static long Key(Collider a, Collider b) {
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}
		internal static bool Ignored(Collider a, Collider b) {
			int l1 = a.gameObject.layer, l2 = b.gameObject.layer;
			return ignoredPairs.Contains(Key(a, b)) || ignoredLayers.Contains(Math.Min(l1, l2) * 32 + Math.Max(l1, l2));
		}
		// Same object, or one inside the other's hierarchy: they move together and never meet.
		internal static bool Related(Collider a, Collider b) {
			if (ReferenceEquals(a, b)) return true;
			for (Transform t = a.transform; t != null; t = t.parent) if (t == b.transform) return true;
			for (Transform t = b.transform; t != null; t = t.parent) if (t == a.transform) return true;
			return false;
		}

		static void Deliver(Collider receiver, string message, object arg) {
			GameObject go = receiver.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = receiver.attachedRigidbody;
			if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// The collision as `self` sees it: the other collider, the point between them, the normal towards self.
		static Collision Contact(Collider self, Collider other) {
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			int axis = 0;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++) if (hi[i] - lo[i] < best) { best = hi[i] - lo[i]; axis = i; }
			Vector3 n = Vector3.zero;
			n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			var cp = new ContactPoint { point = (lo + hi) * 0.5f, normal = n, thisCollider = self, otherCollider = other };
			// One contact is reported, at the middle of the box overlap with an axis-aligned
			// normal, where Unity reports the actual contact points and surface normals.
			return new Collision { collider = other, contacts = new[] { cp } };
		}

		internal static bool Penetration(Bounds a, Bounds b, out int axis, out float depth) {
			axis = 0;
			depth = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float d = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
				if (d <= 0f) return false;
				if (d < depth) { depth = d; axis = i; }
			}
			return true;
		}

		static bool Overlaps(Collider a, Collider b, float tol) {
			if (a.WorldRadius >= 0f) return SphereTouches(b, a.bounds.center, a.WorldRadius + tol);
			if (b.WorldRadius >= 0f) return SphereTouches(a, b.bounds.center, b.WorldRadius + tol);
			Bounds x = a.bounds, y = b.bounds;
			for (int i = 0; i < 3; i++) if (x.min[i] > y.max[i] + tol || y.min[i] > x.max[i] + tol) return false;
			return true;
		}
		static bool SphereTouches(Collider c, Vector3 center, float radius) {
			if (c.WorldRadius >= 0f) return (c.bounds.center - center).magnitude <= radius + c.WorldRadius;
			return c.bounds.SqrDistance(center) <= radius * radius;
		}

		// Distance along the ray to the collider's surface; a ray that starts inside does not hit it.
		static bool Cast(Collider c, Ray ray, out float t, out Vector3 normal) {
			t = 0f;
			normal = Vector3.zero;
			Vector3 o = ray.origin, d = ray.direction;
			float r = c.WorldRadius;
			if (r >= 0f) {
				Vector3 m = o - c.bounds.center;
				float bq = Vector3.Dot(m, d), cq = Vector3.Dot(m, m) - r * r;
				if (cq <= 0f) return false;
				float disc = bq * bq - cq;
				if (bq > 0f || disc < 0f) return false;
				t = -bq - Mathf.Sqrt(disc);
				normal = (ray.GetPoint(t) - c.bounds.center).normalized;
				return true;
			}
			Bounds b = c.bounds;
			if (b.Contains(o)) return false;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			t = tmin;
			normal[axis] = d[axis] > 0f ? -1f : 1f;
			return true;
		}

		// Shortens the move `d` of box `b` along `axis` to stop a skin short of the nearest blocker ahead.
		internal static bool Sweep(Bounds b, int axis, ref float d, List<Bounds> blockers) {
			bool hit = false;
			foreach (var o in blockers) {
				bool side = true;
				for (int j = 0; j < 3; j++)
					if (j != axis && (b.min[j] >= o.max[j] - 1e-5f || b.max[j] <= o.min[j] + 1e-5f)) { side = false; break; }
				if (!side) continue;
				float gap = d > 0f ? o.min[axis] - b.max[axis] : b.min[axis] - o.max[axis];
				if (gap < -Touch) continue;
				float room = Math.Max(0f, gap - Skin);
				if (room < Math.Abs(d)) { d = d > 0f ? room : -room; hit = true; }
			}
			return hit;
		}
	}
}
