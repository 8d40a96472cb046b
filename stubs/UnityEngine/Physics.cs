// Stand-in for Unity's physics and cameras: box colliders, rigidbodies moved by a swept step, collision/trigger messages, raycasts, projection.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		/// <summary>
		/// Only BoxCollider overrides this and raycast, so any other collider has zero-size bounds
		/// and is never hit or swept against in this stub.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		// ray distance to this collider, or -1; a ray from inside counts only when fromInside (sweeps)
		internal virtual float raycast(Vector3 origin, Vector3 dir, Vector3 grow, bool fromInside = true) => -1;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		Vector3 half(Vector3 grow)
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			return new Vector3(Mathf.Abs(s.x) + grow.x, Mathf.Abs(s.y) + grow.y, Mathf.Abs(s.z) + grow.z);
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 h = half(Vector3.zero), e = Vector3.zero;
				Quaternion r = transform.rotation;
				foreach (Vector3 axis in new[] { Vector3.right * h.x, Vector3.up * h.y, Vector3.forward * h.z }) {
					Vector3 a = r * axis;
					e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
				}
				return new Bounds(transform.TransformPoint(center), e * 2);
			}
		}

		internal override float raycast(Vector3 origin, Vector3 dir, Vector3 grow, bool fromInside = true)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (origin - transform.TransformPoint(center)), d = inv * dir, h = half(grow);
			float tmin = 0, tmax = float.MaxValue;
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				inside &= o[i] > -h[i] && o[i] < h[i];
				if (Mathf.Abs(d[i]) < 1e-8f) {
					if (o[i] < -h[i] || o[i] > h[i])
						return -1;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax)
					return -1;
			}
			return inside && !fromInside ? -1 : tmin;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		/// <summary>
		/// drag and angularVelocity are never applied by step, and bodies never rotate, unlike
		/// Unity, which damps and integrates both.
		/// </summary>
		public float mass = 1, drag;
		internal Vector3 force;

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (mode == ForceMode.Impulse) velocity += f / mass;
			else if (mode == ForceMode.VelocityChange) velocity += f;
			else if (mode == ForceMode.Acceleration) force += f * mass;
			else force += f;
		}
	}

	/// <summary>
	/// Carries only the other object and collider; Unity's Collision also has contacts, rigidbody
	/// and relativeVelocity.
	/// </summary>
	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Transform transform => gameObject.transform;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public static class LayerMask
	{
		static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Environment", "Bullet" };
		public static int NameToLayer(string n) => System.Array.IndexOf(names, n);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();

		// the project's collision matrix: bullets pass through each other
		static bool ignores(Collider a, Collider b) => a.gameObject.layer == 10 && b.gameObject.layer == 10;

		static List<Collider> colliders()
		{
			List<Collider> r = new List<Collider>();
			foreach (Component c in Engine.liveComponents())
				if (c is Collider col && col.enabled && !c.destroyed)
					r.Add(col);
			return r;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t = c.raycast(ray.origin, ray.direction, Vector3.zero, false);
				if (t >= 0 && t <= best) {
					best = t;
					found = true;
					hit = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
				}
			}
			return found;
		}

		static void message(Collider self, Collider other, string name, bool trigger)
		{
			object arg = trigger ? (object)other : new Collision { gameObject = other.gameObject, collider = other };
			self.gameObject.SendMessage(name, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject)
				rb.gameObject.SendMessage(name, arg);
		}

		internal static void step(float dt)
		{
			List<Collider> all = colliders();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (rb == null || rb.isKinematic)
					continue;
				if (rb.useGravity)
					rb.velocity += gravity * dt;
				rb.velocity += rb.force / rb.mass * dt;
				rb.force = Vector3.zero;
				Vector3 move = rb.velocity * dt;
				float len = move.magnitude;
				Collider own = null, hit = null;
				if (len > 0) {
					Vector3 dir = move / len;
					float best = len;
					foreach (Collider c in go.GetComponentsInChildren<Collider>())
						if (c.enabled)
							foreach (Collider o in all) {
								if (o.transform.IsChildOf(go.transform) || o.isTrigger || c.isTrigger || ignores(c, o))
									continue;
								float t = o.raycast(c.bounds.center, dir, c.bounds.extents);
								if (t >= 0 && t <= best) { best = t; own = c; hit = o; }
							}
					rb.transform.position += dir * best;
				} else
					// at rest: a new overlap (e.g. after being placed into a box) is a contact too
					foreach (Collider c in go.GetComponentsInChildren<Collider>())
						foreach (Collider o in all)
							if (c.enabled && !c.isTrigger && !o.isTrigger && !o.transform.IsChildOf(go.transform) && !ignores(c, o)
								&& c.bounds.Intersects(o.bounds) && touching.Add((c, o)) && !contacts.Contains((c, o)) && hit == null) { own = c; hit = o; }
				if (hit != null) {
					touching.Add((own, hit));
					// A hit stops the body dead instead of resolving the contact, and only
					// OnCollisionEnter is ever sent; Unity also sends OnCollisionStay and
					// OnCollisionExit.
					rb.velocity = Vector3.zero;
					message(own, hit, "OnCollisionEnter", false);
					message(hit, own, "OnCollisionEnter", false);
				}
			}
			contacts = touching;
			// triggers: pairs overlapping where one is a trigger and one has a rigidbody
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			all = colliders();
			for (int i = 0; i < all.Count; i++)
				for (int k = i + 1; k < all.Count; k++) {
					Collider a = all[i], b = all[k];
					if ((!a.isTrigger && !b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null) || !a.bounds.Intersects(b.bounds))
						continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)
						continue;
					now.Add((a, b));
				}
			foreach (var p in now) {
				if (p.Item1.destroyed || p.Item2.destroyed || !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy)
					continue;
				// No OnTriggerExit is sent when a pair stops overlapping, unlike Unity.
				string msg = overlaps.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				message(p.Item1, p.Item2, msg, true);
				message(p.Item2, p.Item1, msg, true);
			}
			overlaps = now;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
		public bool orthographic;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}
		public float aspect => (float)Screen.width / Screen.height;

		float halfHeight(float depth) => orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = halfHeight(l.z), w = h * aspect;
			return new Vector3((l.x / w + 1) * 0.5f, (l.y / h + 1) * 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = halfHeight(v.z), w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * w, (v.y * 2 - 1) * h, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return orthographic ? new Ray(near, transform.forward) : new Ray(transform.position, near - transform.position);
		}
	}
}
