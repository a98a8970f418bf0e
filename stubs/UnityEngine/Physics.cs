// Plain stand-in for the Unity engine (not Unity's code): rigid bodies, colliders and a small
// physics step. Balls fall with gravity and linear drag, stop falling on the top of the collider
// tagged "Field" and roll on; two ball spheres that meet exchange the velocity component along
// the line of centres. No spin and no friction.
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode { Force = 0, Impulse = 1 }
	public enum RigidbodyInterpolation {}
	public enum CollisionDetectionMode {}

	public class PhysicMaterial : Object {}

	public class Rigidbody : Component {
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		internal Vector3 force;

		public void AddForce(Vector3 f, ForceMode mode) {
			if (isKinematic) return;
			if (mode == ForceMode.Impulse) velocity += f / mass;
			else force += f;
		}

		public void AddForce(Vector3 f) {
			AddForce(f, ForceMode.Force);
		}
	}

	public class Collider : Component {
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		/// <summary>
		/// Unity gives a collider's world bounding box from its shape; this base stub gives a
		/// zero-size box at the object's position.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Box bounds here ignore rotation, scale and any centre offset, all of which Unity takes
		/// into account.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * radius * 2f); } }
	}

	public class Collision {
		public Vector3 relativeVelocity;
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<Collider> grounded = new HashSet<Collider>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> inside = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Clear() {
			grounded.Clear();
			touching.Clear();
			inside.Clear();
		}

		static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Host.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col) list.Add(col);
				}
			}
			return list;
		}

		static void Report(Collider a, Collider b, Vector3 relative) {
			a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative });
			b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = -relative });
		}

		internal static void Step(float dt) {
			List<Collider> colliders = Colliders();
			List<SphereCollider> balls = new List<SphereCollider>();
			List<Collider> fields = new List<Collider>();
			foreach (Collider c in colliders) {
				SphereCollider s = c as SphereCollider;
				if (s && !c.isTrigger && c.attachedRigidbody && !c.attachedRigidbody.isKinematic) balls.Add(s);
				if (c.CompareTag("Field") && !c.isTrigger) fields.Add(c);
			}

			foreach (SphereCollider s in balls) {
				Rigidbody rb = s.attachedRigidbody;
				Vector3 v = rb.velocity + rb.force / rb.mass * dt;
				rb.force = Vector3.zero;
				v += gravity * dt;
				v *= Mathf.Max(0f, 1f - rb.drag * dt);
				Vector3 pos = rb.transform.position + v * dt;
				bool onField = false;
				foreach (Collider f in fields) {
					Bounds b = f.bounds;
					if (pos.x < b.min.x || pos.x > b.max.x || pos.z < b.min.z || pos.z > b.max.z) continue;
					if (pos.y - s.radius < b.max.y && pos.y > b.min.y) {
						pos.y = b.max.y + s.radius;
						onField = true;
						if (v.y < 0f) {
							if (!grounded.Contains(s)) Report(s, f, -v);
							v.y = 0f;
						}
					}
				}
				if (onField) grounded.Add(s); else grounded.Remove(s);
				rb.velocity = v;
				rb.transform.position = pos;
			}

			for (int i = 0; i < balls.Count; i++) {
				for (int j = i + 1; j < balls.Count; j++) {
					SphereCollider a = balls[i], b = balls[j];
					Vector3 d = b.transform.position - a.transform.position;
					float dist = d.magnitude;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					if (dist >= a.radius + b.radius || dist == 0f) {
						touching.Remove(pair);
						continue;
					}
					Vector3 n = d / dist;
					Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
					Vector3 overlap = n * ((a.radius + b.radius - dist) / 2f);
					a.transform.position -= overlap;
					b.transform.position += overlap;
					float va = Vector3.Dot(ra.velocity, n), vb = Vector3.Dot(rbb.velocity, n);
					if (va - vb > 0f) {
						Vector3 relative = rbb.velocity - ra.velocity;
						ra.velocity += n * (vb - va);
						rbb.velocity += n * (va - vb);
						if (touching.Add(pair)) Report(a, b, relative);
					}
				}
			}

			foreach (Collider trigger in colliders) {
				if (!trigger.isTrigger) continue;
				foreach (Collider c in colliders) {
					if (c.isTrigger || !c.attachedRigidbody) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, c);
					// Triggers fire here only once the other collider's position enters the
					// trigger's box; Unity fires them as soon as the two volumes overlap.
					bool now = trigger.bounds.Contains(c.transform.position);
					if (now && inside.Add(pair)) {
						trigger.gameObject.SendMessage("OnTriggerEnter", c);
						c.gameObject.SendMessage("OnTriggerEnter", trigger);
					} else if (!now && inside.Remove(pair)) {
						trigger.gameObject.SendMessage("OnTriggerExit", c);
						c.gameObject.SendMessage("OnTriggerExit", trigger);
					}
				}
			}
		}

		// Against collider bounds; a collider the ray starts inside is ignored.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders()) {
				// The ray is tested against each collider's bounding box, so a sphere counts as
				// its cube; Unity tests the collider's true shape.
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				float tMin = 0f, tMax = maxDistance;
				bool hit = true;
				for (int axis = 0; axis < 3 && hit; axis++) {
					float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
					float dd = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
					float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
					float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
					if (Mathf.Abs(dd) < 1e-8f) {
						hit = o >= lo && o <= hi;
					} else {
						float t1 = (lo - o) / dd, t2 = (hi - o) / dd;
						tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
						tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
						hit = tMin <= tMax;
					}
				}
				if (hit) return true;
			}
			return false;
		}
	}
}
