// Plain stand-in for the Unity engine (not Unity's code): plain rigid bodies that land on boxes, box colliders and rays.
// Triggers are not detected here: the host delivers them (Host.Trigger).
using System;

namespace UnityEngine {

	public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

	public class Rigidbody : Component {
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			// The velocity changes at once here, while Unity applies added forces at the next
			// physics step.
			if (mode == ForceMode.Force) velocity += force * (Time.fixedDeltaTime / mass);
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
			else velocity += force;
		}

		public void AddRelativeTorque(float x, float y, float z) {
			// This divides by mass, while Unity scales torque by the body's inertia tensor.
			angularVelocity += transform.rotation * new Vector3(x, y, z) * (Time.fixedDeltaTime / mass);
		}

		// sweeps this body's box along direction and reports the first collider it would touch
		public bool SweepTest(Vector3 direction, out RaycastHit hit, float maxDistance) {
			Collider own = GetComponent<Collider>();
			Vector3 grow = own != null ? own.bounds.extents : Vector3.zero;
			return Physics.Cast(transform.position, direction, maxDistance, grow, own, out hit);
		}

		internal void Step(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			// a fall ends on the first solid box below the body's own
			Vector3 move = velocity * dt;
			Collider own = GetComponent<Collider>();
			RaycastHit hit;
			if (move.y < 0f && own != null && !own.isTrigger && Physics.Cast(own.bounds.center + Vector3.up * 0.01f, Vector3.down, 0.01f - move.y, own.bounds.extents, own, out hit)) {
				move.y = 0.01f - hit.distance;
				velocity.y = 0f;
			}
			transform.position += move;
			if (angularVelocity.sqrMagnitude > 0f) {
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
			}
		}
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) {
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		// an axis-aligned box from the transform: its position and scale
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			RaycastHit hit;
			// Trigger colliders are always skipped here, while Unity's Raycast hits them by
			// default because Physics.queriesHitTriggers starts true.
			return Cast(origin, direction, maxDistance, Vector3.zero, null, out hit);
		}

		// a ray against every solid collider's box grown by grow; boxes holding the origin are skipped
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Vector3 grow, Collider skip, out RaycastHit hit) {
			hit = new RaycastHit();
			hit.distance = float.MaxValue;
			Vector3 d = direction.normalized;
			foreach (GameObject g in Host.scene) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					Collider col = c as Collider;
					if (col == null || col == skip || !col.enabled || col.isTrigger) continue;
					Bounds b = col.bounds;
					b.size += grow * 2f;
					if (b.Contains(origin)) continue;
					float t = Enter(origin, d, b);
					if (t >= 0f && t <= maxDistance && t < hit.distance) {
						hit.distance = t; hit.collider = col; hit.point = origin + d * t;
					}
				}
			}
			return hit.collider != null;
		}

		// distance along the ray to the box, or -1 (slab test)
		static float Enter(Vector3 o, Vector3 d, Bounds b) {
			float near = 0f, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-8f) {
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1f;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1f;
		}

		internal static void Simulate(float dt) {
			foreach (GameObject g in Host.scene.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb != null) rb.Step(dt);
			}
		}
	}
}
