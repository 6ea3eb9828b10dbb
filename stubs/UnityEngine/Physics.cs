// Stand-in for the engine (UnityEngine): plain box physics, axis-aligned boxes with rotation ignored.
// Colliders are world boxes; raycasts, swept moves, rigid bodies, triggers and nav agents work on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		static readonly Dictionary<string, int> names = new Dictionary<string, int>();

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		// Host side: names a layer, as the project's layer settings do.
		public static void SetLayerName(int layer, string name) { names[name] = layer; }
		/// <summary>
		/// Only names given through SetLayerName resolve, and anything else gives -1. Unity also
		/// resolves its built-in layers, such as "Default" to 0, without any setup.
		/// </summary>
		public static int NameToLayer(string name) { int layer; return name != null && names.TryGetValue(name, out layer) ? layer : -1; }
		internal static void __Reset() { names.Clear(); }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class ControllerColliderHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public Collider collider;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }

		internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Abs(Vector3 a) { return new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Mul(center, scale), Mul(size, Abs(scale)));
			}
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center = Vector3.zero;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
				float h = Math.Max(height * Math.Abs(scale.y), 2 * r);
				return new Bounds(transform.position + Mul(center, scale), new Vector3(2 * r, h, 2 * r));
			}
		}

		// Moves axis by axis (y, x, z), stopping at the faces of solid colliders; one hit message per stop.
		public void Move(Vector3 motion)
		{
			// Returns nothing, where Unity's Move returns CollisionFlags. There is no step offset,
			// slope limit or skin width, so the controller cannot climb a ledge or slope that
			// Unity's would.
			Bounds box = bounds;
			var stops = new List<Physics.Stop>();
			Vector3 moved = Physics.Sweep(box.min, box.max, motion, transform, Physics.Colliders(), stops);
			transform.position = transform.position + moved;
			isGrounded = stops.Any(s => s.axis == 1 && s.sign < 0);
			velocity = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;
			Vector3 direction = motion.normalized;
			foreach (var s in stops)
				gameObject.__Send("OnControllerColliderHit", new ControllerColliderHit { point = s.point, normal = s.normal, moveDirection = direction, collider = s.other });
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		Vector3 v;
		public Vector3 velocity { get { return v; } set { v = value; } }

		// Bodies never sleep here, so there is nothing to wake: a non-kinematic body already moves each step.
		public void WakeUp() { }

		// A push for one fixed step (mass 1), falling off linearly to zero at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			if (isKinematic) return;
			Vector3 from = explosionPosition - new Vector3(0, upwardsModifier, 0);
			Vector3 offset = transform.position - from;
			float distance = (transform.position - explosionPosition).magnitude;
			if (explosionRadius > 0 && distance > explosionRadius) return;
			float force = explosionRadius > 0 ? explosionForce * (1 - distance / explosionRadius) : explosionForce;
			Vector3 direction = offset.magnitude > 0 ? offset.normalized : Vector3.up;
			v = v + direction * (force * Time.fixedDeltaTime);
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		bool hasPath;

		public Vector3 destination { get { return hasPath ? target : transform.position; } set { target = value; hasPath = true; } }
		/// <summary>
		/// Always returns true and sets the target at once. Unity's agent returns false when it is
		/// not on a NavMesh, and its path may be computed over later frames.
		/// </summary>
		public bool SetDestination(Vector3 point) { destination = point; return true; }

		/// <summary>
		/// Moves in a straight line toward the target's x and z at speed units per second, keeping
		/// its own height and ignoring colliders, and it never turns the transform. Unity's agent
		/// follows a path on the baked NavMesh with acceleration, turning and a stopping distance.
		/// </summary>
		internal void Walk(float dt)
		{
			if (!hasPath) return;
			Vector3 position = transform.position;
			Vector3 goal = new Vector3(target.x, position.y, target.z);
			Vector3 offset = goal - position;
			float distance = offset.magnitude, step = speed * dt;
			transform.position = distance <= step ? goal : position + offset / distance * step;
		}
	}

	public static class Physics
	{
		const float Eps = 1e-4f;
		/// <summary>
		/// Private and fixed here. Unity exposes Physics.gravity as a settable property with this
		/// same default, so a script that changes gravity has no counterpart in this stub.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly int[] axisOrder = { 1, 0, 2 };

		class Pair { public Collider a, b; public GameObject goA, goB; }
		static Dictionary<(int, int), Pair> triggers = new Dictionary<(int, int), Pair>();
		static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();

		internal struct Stop { public Collider other; public int axis; public float sign; public Vector3 point, normal; }

		internal static void __Reset() { triggers.Clear(); contacts.Clear(); }

		// ---- queries

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			var hits = Cast(origin, direction, maxDistance, layerMask, 0);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, direction, maxDistance, layerMask, 0).Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, direction, maxDistance, layerMask, 0).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, 0).ToArray();
		}

		// A swept sphere, taken as a ray against the boxes grown by the radius.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, direction, maxDistance, layerMask, radius).ToArray();
		}

		/// <summary>
		/// Each public overload passes layerMask -1 by default, which also hits layer 2. Unity's
		/// default, Physics.DefaultRaycastLayers, leaves out the Ignore Raycast layer. Results are
		/// also sorted by distance here, whereas Unity's RaycastAll and SphereCastAll make no
		/// promise of order.
		/// </summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, float radius)
		{
			var hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length == 0) return hits;
			direction = direction / length;
			Vector3 grow = new Vector3(radius, radius, radius);
			foreach (var c in Colliders())
			{
				if (!Usable(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float t; int axis;
				if (!RayBox(origin, direction, min - grow, max + grow, out t, out axis) || t > maxDistance) continue;
				Vector3 point = origin + direction * t;
				if (radius > 0) point = new Vector3(Clamp(point.x, min.x, max.x), Clamp(point.y, min.y, max.y), Clamp(point.z, min.z, max.z));
				hits.Add(new RaycastHit { point = point, normal = Unit(axis, -Math.Sign(C(direction, axis))), distance = t, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		// Slab test; a ray starting inside the box (entry behind the origin) does not hit it.
		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out int axis)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			t = 0; axis = -1;
			for (int k = 0; k < 3; k++)
			{
				float ok = C(o, k), dk = C(d, k), lo = C(min, k), hi = C(max, k);
				if (Math.Abs(dk) < 1e-9f)
				{
					if (ok < lo || ok > hi) return false;
					continue;
				}
				float t1 = (lo - ok) / dk, t2 = (hi - ok) / dk;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > enter) { enter = t1; axis = k; }
				if (t2 < exit) exit = t2;
			}
			if (axis < 0 || enter > exit || enter < 0) return false;
			t = enter;
			return true;
		}

		// ---- moves

		internal static List<Collider> Colliders()
		{
			return Object.FindObjectsOfType<Collider>().ToList();
		}

		static bool Usable(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static bool Within(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, root)) return true;
			return false;
		}

		// Moves the box [min, max] by motion, y then x then z, stopping at the faces of enabled solid
		// colliders not belonging to self or its children. Only a box the mover was clear of along that
		// axis before the move blocks it, so a mover already overlapping something never sticks.
		internal static Vector3 Sweep(Vector3 min, Vector3 max, Vector3 motion, Transform self, List<Collider> all, List<Stop> stops)
		{
			Vector3 moved = Vector3.zero;
			foreach (int k in axisOrder)
			{
				float d = C(motion, k);
				if (d == 0) continue;
				float allowed = Math.Abs(d);
				Collider hit = null;
				Vector3 hmin = Vector3.zero, hmax = Vector3.zero;
				foreach (var c in all)
				{
					if (!Usable(c) || c.isTrigger || Within(c.transform, self)) continue;
					Bounds b = c.bounds;
					Vector3 bmin = b.min, bmax = b.max;
					if (!Across(min, max, bmin, bmax, k)) continue;
					float gap = d > 0 ? C(bmin, k) - C(max, k) : C(min, k) - C(bmax, k);
					if (gap < -Eps || gap >= allowed) continue;
					allowed = Math.Max(gap, 0); hit = c; hmin = bmin; hmax = bmax;
				}
				float step = Math.Sign(d) * allowed;
				min = Add(min, k, step); max = Add(max, k, step); moved = Add(moved, k, step);
				if (hit == null) continue;
				Vector3 point = Vector3.zero;
				for (int j = 0; j < 3; j++)
				{
					float p = j == k ? (d > 0 ? C(hmin, k) : C(hmax, k))
						: Clamp((C(min, j) + C(max, j)) / 2, Math.Max(C(min, j), C(hmin, j)), Math.Min(C(max, j), C(hmax, j)));
					point = Add(point, j, p);
				}
				stops.Add(new Stop { other = hit, axis = k, sign = Math.Sign(d), point = point, normal = Unit(k, -Math.Sign(d)) });
			}
			return moved;
		}

		// A body whose transform was put inside a solid box (by Translate, say) is pushed out through
		// the face of least overlap, which is a contact; touching is none. Character controllers are
		// left out: the hero's missiles start inside him.
		static Vector3 PushOut(ref Vector3 min, ref Vector3 max, Transform self, List<Collider> all, List<Stop> stops)
		{
			Vector3 pushed = Vector3.zero;
			foreach (var c in all)
			{
				if (!Usable(c) || c.isTrigger || c is CharacterController || Within(c.transform, self)) continue;
				Bounds b = c.bounds;
				Vector3 bmin = b.min, bmax = b.max;
				int axis = -1; float depth = float.PositiveInfinity, sign = 0; bool inside = true;
				for (int k = 0; k < 3 && inside; k++)
				{
					float low = C(max, k) - C(bmin, k), high = C(bmax, k) - C(min, k);
					inside = low > Eps && high > Eps;
					if (low < depth) { depth = low; axis = k; sign = -1; }
					if (high < depth) { depth = high; axis = k; sign = 1; }
				}
				if (!inside) continue;
				min = Add(min, axis, sign * depth); max = Add(max, axis, sign * depth); pushed = Add(pushed, axis, sign * depth);
				stops.Add(new Stop { other = c, axis = axis, sign = -sign, normal = Unit(axis, sign) });
			}
			return pushed;
		}

		// Overlap on the two axes other than k (touching does not count).
		static bool Across(Vector3 min, Vector3 max, Vector3 bmin, Vector3 bmax, int k)
		{
			for (int j = 0; j < 3; j++)
				if (j != k && (C(min, j) >= C(bmax, j) - Eps || C(max, j) <= C(bmin, j) + Eps)) return false;
			return true;
		}

		// Overlap or touch on all three axes.
		static bool Touch(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int j = 0; j < 3; j++)
				if (C(amin, j) > C(bmax, j) + Eps || C(amax, j) < C(bmin, j) - Eps) return false;
			return true;
		}

		// ---- the step after each FixedUpdate

		internal static void Step(float dt)
		{
			var all = Colliders();
			MoveBodies(dt, all);
			foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>().ToList())
				if (agent != null && agent.enabled && agent.gameObject.activeInHierarchy) agent.Walk(dt);
			Triggers(all);
		}

		static void MoveBodies(float dt, List<Collider> all)
		{
			var now = new Dictionary<(int, int), Pair>();
			var entered = new List<(Pair pair, Vector3 normal)>();
			foreach (var body in Object.FindObjectsOfType<Rigidbody>().ToList())
			{
				if (body == null || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				if (body.useGravity) body.velocity = body.velocity + gravity * dt;
				Vector3 motion = body.velocity * dt;
				var own = body.gameObject.GetComponents<Collider>().Where(c => Usable(c) && !c.isTrigger).ToList();
				if (own.Count == 0) { body.transform.position = body.transform.position + motion; continue; }
				Vector3 min = own[0].bounds.min, max = own[0].bounds.max;
				foreach (var c in own.Skip(1)) { min = Pick(min, c.bounds.min, Math.Min); max = Pick(max, c.bounds.max, Math.Max); }
				var stops = new List<Stop>();
				Vector3 pushed = PushOut(ref min, ref max, body.transform, all, stops);
				Vector3 moved = Sweep(min, max, motion, body.transform, all, stops);
				body.transform.position = body.transform.position + pushed + moved;
				foreach (var s in stops)
				{
					if (Math.Sign(C(body.velocity, s.axis)) == Math.Sign(s.sign)) body.velocity = Add(body.velocity, s.axis, -C(body.velocity, s.axis));
					var key = (body.GetInstanceID(), s.other.GetInstanceID());
					if (now.ContainsKey(key)) continue;
					var pair = new Pair { a = own[0], b = s.other, goA = body.gameObject, goB = s.other.gameObject };
					now[key] = pair;
					if (!contacts.ContainsKey(key)) entered.Add((pair, s.normal));
				}
				// A contact already made lasts while the boxes still touch, even without pushing.
				foreach (var kv in contacts)
					if (kv.Key.Item1 == body.GetInstanceID() && !now.ContainsKey(kv.Key) && Usable(kv.Value.a) && Usable(kv.Value.b) && Touch(kv.Value.a.bounds, kv.Value.b.bounds))
						now[kv.Key] = kv.Value;
			}
			contacts = now;
			// Only OnCollisionEnter is delivered, to both sides with opposite normals. A contact
			// that persists or ends sends nothing, where Unity also sends OnCollisionStay and
			// OnCollisionExit.
			foreach (var (pair, normal) in entered)
			{
				if (pair.goA != null) pair.goA.__Send("OnCollisionEnter", new Collision { collider = pair.b, contacts = new[] { new ContactPoint { normal = normal } } });
				if (pair.goB != null) pair.goB.__Send("OnCollisionEnter", new Collision { collider = pair.a, contacts = new[] { new ContactPoint { normal = -normal } } });
			}
		}

		static bool HasBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody>() != null || t.gameObject.GetComponent<CharacterController>() != null) return true;
			return false;
		}

		static Rigidbody BodyOf(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				var body = t.gameObject.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}

		static void Triggers(List<Collider> all)
		{
			var live = all.Where(Usable).ToList();
			var now = new Dictionary<(int, int), Pair>();
			foreach (var a in live.Where(HasBody).ToList())
			{
				Bounds ab = a.bounds;
				foreach (var b in live)
				{
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					var key = ia < ib ? (ia, ib) : (ib, ia);
					if (now.ContainsKey(key) || !Touch(ab, b.bounds)) continue;
					var body = BodyOf(a);
					if (body != null && ReferenceEquals(body, BodyOf(b))) continue;
					var first = ia < ib ? a : b; var second = ia < ib ? b : a;
					now[key] = new Pair { a = first, b = second, goA = first.gameObject, goB = second.gameObject };
				}
			}
			var before = triggers;
			triggers = now;
			foreach (var kv in before)
				if (!now.ContainsKey(kv.Key) && kv.Value.goA != null && kv.Value.goB != null)
					Deliver(kv.Value, "OnTriggerExit");
			foreach (var kv in now)
			{
				if (!before.ContainsKey(kv.Key)) Deliver(kv.Value, "OnTriggerEnter");
				Deliver(kv.Value, "OnTriggerStay");
			}
		}

		static void Deliver(Pair pair, string message)
		{
			if (pair.goA != null) pair.goA.__Send(message, pair.b);
			if (pair.goB != null) pair.goB.__Send(message, pair.a);
		}

		// ---- small vector helpers (axis 0 = x, 1 = y, 2 = z)

		static float C(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }
		static Vector3 Add(Vector3 v, int k, float f) { if (k == 0) v.x += f; else if (k == 1) v.y += f; else v.z += f; return v; }
		static Vector3 Unit(int k, float sign) { return Add(Vector3.zero, k, sign); }
		static Vector3 Pick(Vector3 a, Vector3 b, Func<float, float, float> f) { return new Vector3(f(a.x, b.x), f(a.y, b.y), f(a.z, b.z)); }
		static float Clamp(float f, float lo, float hi) { return f < lo ? lo : f > hi ? hi : f; }
	}
}
