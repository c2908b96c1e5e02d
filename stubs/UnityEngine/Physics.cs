// Stand-in for the Unity engine's physics, boxes only: queries (Raycast, CheckSphere, CheckCapsule) and
// the fixed step that moves rigidbodies, pushes them out of solid boxes and sends the trigger and
// collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public struct ContactPoint
	{
		public Collider thisCollider, otherCollider;
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Physics
	{
		const int defaultMask = ~(1 << 2);
		internal static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>> ();

		static IEnumerable<Collider> Live (int mask)
		{
			foreach (Collider c in World.colliders.ToArray ())
				if (c.Live && (mask & (1 << c.gameObject.layer)) != 0)
					yield return c;
		}

		public static bool Raycast (Ray ray, out RaycastHit hit) { return Raycast (ray.origin, ray.direction, out hit, float.MaxValue, defaultMask); }
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast (origin, direction, out h, distance, defaultMask); }
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast (origin, direction, out h, distance, layerMask); }

		// The nearest box that the ray enters within the distance; a box that holds the origin is not hit.
		static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask)
		{
			hit = new RaycastHit ();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Live (mask)) {
				Vector3 min, max;
				c.Bounds (out min, out max);
				float near = float.MinValue, far = float.MaxValue;
				for (int a = 0; a < 3; a++) {
					if (Math.Abs (d [a]) < 1e-6f) {
						if (origin [a] < min [a] || origin [a] > max [a])
							far = float.MinValue;
						continue;
					}
					float t1 = (min [a] - origin [a]) / d [a], t2 = (max [a] - origin [a]) / d [a];
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (near >= 0 && near <= far && near <= best) {
					best = near;
					hit = new RaycastHit { collider = c, distance = near, point = origin + d * near };
				}
			}
			return hit.collider != null;
		}

		public static bool CheckSphere (Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Live (layerMask)) {
				Vector3 min, max;
				c.Bounds (out min, out max);
				Vector3 closest = new Vector3 (Math.Clamp (position.x, min.x, max.x), Math.Clamp (position.y, min.y, max.y), Math.Clamp (position.z, min.z, max.z));
				if ((closest - position).magnitude <= radius)
					return true;
			}
			return false;
		}

		// Spheres along the segment, close enough to cover the capsule.
		public static bool CheckCapsule (Vector3 start, Vector3 end, float radius, int layerMask)
		{
			int steps = (int)Math.Ceiling ((end - start).magnitude / (radius * 0.5f)) + 1;
			for (int i = 0; i <= steps; i++)
				if (CheckSphere (Vector3.Lerp (start, end, (float)i / steps), radius, layerMask))
					return true;
			return false;
		}

		class Box
		{
			public Collider collider;
			public Rigidbody body;
			public Vector3 min, max;
		}

		static bool Overlap (Box a, Box b, float margin)
		{
			for (int i = 0; i < 3; i++)
				if (a.min [i] > b.max [i] + margin || b.min [i] > a.max [i] + margin)
					return false;
			return true;
		}

		internal static void Step (float dt)
		{
			List<Box> boxes = new List<Box> ();
			foreach (Collider c in Live (-1)) {
				Box b = new Box { collider = c, body = c.attachedRigidbody };
				c.Bounds (out b.min, out b.max);
				boxes.Add (b);
			}
			Dictionary<Rigidbody, Vector3> before = new Dictionary<Rigidbody, Vector3> ();
			foreach (Rigidbody body in World.bodies.ToArray ()) {
				if (!body.gameObject.activeInHierarchy)
					continue;
				before [body] = body.velocity;
				if (body.isKinematic)
					continue;
				if (body.useGravity)
					body.velocity += new Vector3 (0, -9.81f * dt, 0);
				body.velocity = body.velocity * Math.Max (0, 1 - body.drag * dt);
				if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0)
					body.velocity = new Vector3 (body.velocity.x, body.velocity.y, 0);
				Move (body, body.velocity * dt, boxes);
				// Pushed out of other bodies' solid boxes first, then out of the static ones.
				for (int pass = 0; pass < 2; pass++)
					foreach (Box own in boxes.FindAll (b => b.body == body && !b.collider.isTrigger))
						foreach (Box other in boxes)
							if (other.body != body && !other.collider.isTrigger && (other.body == null) == (pass == 1) && Overlap (own, other, -1e-4f))
								PushOut (body, own, other, boxes);
			}
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>> ();
			foreach (Box a in boxes)
				foreach (Box b in boxes)
					if (a.body != null && a != b && a.body != b.body && (b.body == null || a.collider.GetHashCode () < b.collider.GetHashCode ()) && Overlap (a, b, 0.01f))
						now.Add (Tuple.Create (a.collider, b.collider));
			foreach (Tuple<Collider, Collider> pair in now)
				if (!touching.Contains (pair))
					Contact (pair, "Enter", before);
			foreach (Tuple<Collider, Collider> pair in touching)
				if (!now.Contains (pair) && pair.Item1.Live && pair.Item2.Live)
					Contact (pair, "Exit", before);
			touching = now;
		}

		static void Move (Rigidbody body, Vector3 delta, List<Box> boxes)
		{
			body.transform.position += delta;
			foreach (Box b in boxes)
				if (b.body == body || (b.collider.transform != body.transform && IsBelow (b.collider.transform, body.transform))) {
					b.min += delta;
					b.max += delta;
				}
		}

		static bool IsBelow (Transform t, Transform parent)
		{
			for (; t != null; t = t.parent)
				if (t == parent)
					return true;
			return false;
		}

		// Along the axis of least overlap; the velocity part that goes into the box is zeroed.
		static void PushOut (Rigidbody body, Box own, Box other, List<Box> boxes)
		{
			int axis = 0;
			float push = float.MaxValue;
			for (int a = 0; a < 3; a++) {
				float up = other.max [a] - own.min [a], down = own.max [a] - other.min [a];
				float p = up < down ? up : -down;
				if (Math.Abs (p) < Math.Abs (push)) {
					push = p;
					axis = a;
				}
			}
			Vector3 delta = Vector3.zero;
			delta [axis] = push;
			Move (body, delta, boxes);
			Vector3 v = body.velocity;
			if (v [axis] * push < 0) {
				v [axis] = 0;
				body.velocity = v;
			}
		}

		static void Contact (Tuple<Collider, Collider> pair, string phase, Dictionary<Rigidbody, Vector3> before)
		{
			Collider a = pair.Item1, b = pair.Item2;
			if (a.isTrigger || b.isTrigger) {
				Tell (a, "OnTrigger" + phase, b);
				Tell (b, "OnTrigger" + phase, a);
				return;
			}
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
				return;
			Vector3 va = ra == null || !before.ContainsKey (ra) ? Vector3.zero : before [ra];
			Vector3 vb = rb == null || !before.ContainsKey (rb) ? Vector3.zero : before [rb];
			Tell (a, "OnCollision" + phase, Hit (a, b, vb - va));
			Tell (b, "OnCollision" + phase, Hit (b, a, va - vb));
		}

		static Collision Hit (Collider self, Collider other, Vector3 relative)
		{
			Rigidbody body = other.attachedRigidbody;
			return new Collision {
				gameObject = body != null ? body.gameObject : other.gameObject,
				relativeVelocity = relative,
				contacts = new ContactPoint[] { new ContactPoint { thisCollider = self, otherCollider = other, point = other.transform.position } }
			};
		}

		// To the collider's object and to its rigidbody's object, when that is another one.
		static void Tell (Collider c, string message, object arg)
		{
			World.SendAll (c.gameObject, message, arg);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject)
				World.SendAll (body.gameObject, message, arg);
		}
	}
}
