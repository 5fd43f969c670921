// Stand-in for Unity's physics: rigid bodies, box and sphere colliders, triggers, raycasts.
// Written for this project: a plain fixed-step integrator with axis-aligned boxes and spheres,
// enough for a tennis rally (fall, bounce off the floor and the net, rest, cross trigger areas).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float bounciness;
		public float dynamicFriction = 0.6f;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		bool kinematic;
		// A kinematic body is moved only by scripts; it keeps no velocity of its own.
		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; if (value) velocity = Vector3.zero; }
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		PhysicMaterial mat;
		public PhysicMaterial material { get { return mat; } set { mat = value; } }
		public abstract Bounds bounds { get; }

		internal Vector3 WorldCenter(Vector3 localCenter)
		{
			return transform.position + Vector3.Scale(localCenter, transform.lossyScale);
		}
		internal bool Live { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(WorldCenter(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		public override Bounds bounds
		{
			get { float r = WorldRadius; return new Bounds(WorldCenter(center), new Vector3(2 * r, 2 * r, 2 * r)); }
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit
	{
		internal Collider collider;
		internal float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// Distance within which a body already in contact still counts as touching (so a resting body gets Stay).
		const float ContactMargin = 0.002f;
		// A reflected speed below this is dropped: the body comes to rest instead of jittering.
		const float RestSpeed = 0.05f;

		// A pair of colliders compared by reference (destroyed Objects compare equal to each other).
		struct Pair : IEquatable<Pair>
		{
			public Collider body, other;
			public Pair(Collider body, Collider other) { this.body = body; this.other = other; }
			public bool Equals(Pair p) { return ReferenceEquals(body, p.body) && ReferenceEquals(other, p.other); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(body) * 31
					+ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(other);
			}
		}

		class Contact
		{
			public Pair pair;
			public Rigidbody body;
		}

		// Pairs in contact / overlapping at the end of the last step, in the order they were found.
		static List<Contact> contacts = new List<Contact>();
		static List<Contact> triggers = new List<Contact>();

		// A shape in world space: a box (center, half extents) or a sphere (center, radius).
		struct Shape
		{
			public bool sphere;
			public Vector3 c, e;
			public float r;
		}

		static Shape ShapeOf(Collider col)
		{
			Shape s = new Shape();
			if (col is SphereCollider sc)
			{
				s.sphere = true; s.c = sc.WorldCenter(sc.center); s.r = sc.WorldRadius;
				s.e = new Vector3(s.r, s.r, s.r);
			}
			else
			{
				Bounds b = col.bounds;
				s.c = b.center; s.e = b.extents;
			}
			return s;
		}

		static float Comp(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
		static Vector3 Axis(int a, float sign) { return a == 0 ? new Vector3(sign, 0, 0) : a == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign); }

		// The point of a box nearest to p (p itself when it is inside).
		static Vector3 Nearest(Shape box, Vector3 p)
		{
			Vector3 lo = box.c - box.e;
			Vector3 hi = box.c + box.e;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}

		// How far apart two shapes are: negative when they overlap (0 when they just touch).
		static float Separation(Shape a, Shape b)
		{
			if (a.sphere && b.sphere) return (a.c - b.c).magnitude - a.r - b.r;
			if (a.sphere || b.sphere)
			{
				Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
				float d = (s.c - Nearest(box, s.c)).magnitude;
				if (d > 0) return d - s.r;
				// The centre is inside the box: how deep, by the nearest face.
				float inside = float.MaxValue;
				for (int i = 0; i < 3; i++) inside = Math.Min(inside, Comp(box.e, i) - Math.Abs(Comp(s.c, i) - Comp(box.c, i)));
				return -inside - s.r;
			}
			float sep = float.MinValue;
			for (int i = 0; i < 3; i++) sep = Math.Max(sep, Math.Abs(Comp(a.c, i) - Comp(b.c, i)) - Comp(a.e, i) - Comp(b.e, i));
			return sep;
		}

		// The way to push shape a out of shape b: unit normal (from b toward a) and depth.
		// prev is where a's centre was before this move: an axis on which the two were apart then is
		// the side a came in from, so a thin box is never crossed by being pushed out the far side.
		static void PushOut(Shape a, Shape b, Vector3 prev, out Vector3 normal, out float depth)
		{
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.c - b.c;
				float m = d.magnitude;
				normal = m > 1e-6f ? d / m : (prev - b.c).sqrMagnitude > 1e-12f ? (prev - b.c).normalized : Vector3.up;
				depth = a.r + b.r - m;
				return;
			}
			if (a.sphere != b.sphere)
			{
				// A sphere whose centre is outside the box touches it at the box's nearest point (a
				// face, an edge or a corner) and is pushed along the line from there to its centre,
				// so a ball that clips the net's top edge goes on over it.
				Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
				Vector3 d = s.c - Nearest(box, s.c);
				float m = d.magnitude;
				if (m > 1e-6f)
				{
					if (!a.sphere) d = -d;
					normal = d / m;
					depth = s.r - m;
					return;
				}
			}
			int best = -1; float bestDepth = float.MaxValue, bestSign = 1;
			for (int pass = 0; pass < 2 && best < 0; pass++)
				for (int i = 0; i < 3; i++)
				{
					float reach = Comp(a.e, i) + Comp(b.e, i);
					float wasApart = Math.Abs(Comp(prev, i) - Comp(b.c, i)) - reach;
					if (pass == 0 && wasApart < 0) continue;
					float side = pass == 0 ? Comp(prev, i) - Comp(b.c, i) : Comp(a.c, i) - Comp(b.c, i);
					float sign = side >= 0 ? 1 : -1;
					float dep = reach - sign * (Comp(a.c, i) - Comp(b.c, i));
					if (dep < bestDepth) { bestDepth = dep; best = i; bestSign = sign; }
				}
			normal = Axis(best, bestSign);
			depth = bestDepth;
		}

		static float Bounciness(Collider a, Collider b)
		{
			return ((a.material != null ? a.material.bounciness : 0f) + (b.material != null ? b.material.bounciness : 0f)) / 2f;
		}
		static float Friction(Collider a, Collider b)
		{
			return ((a.material != null ? a.material.dynamicFriction : 0.6f) + (b.material != null ? b.material.dynamicFriction : 0.6f)) / 2f;
		}

		// The colliders that make up a body: on its object and on children without a body of their own.
		static List<Collider> BodyColliders(Rigidbody rb)
		{
			List<Collider> list = new List<Collider>();
			Collect(rb.gameObject, rb, list);
			return list;
		}
		static void Collect(GameObject g, Rigidbody rb, List<Collider> list)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is Collider col && col.Live) list.Add(col);
			foreach (Transform child in g.transform.children)
			{
				Rigidbody own = child.gameObject.GetComponent<Rigidbody>();
				if (own == null || ReferenceEquals(own, rb)) Collect(child.gameObject, rb, list);
			}
		}

		internal static void Step(float dt)
		{
			List<Collider> all = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (c is Collider col && col.Live) all.Add(col);
					else if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
				}
			}

			Dictionary<Collider, Rigidbody> owner = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			Dictionary<Rigidbody, List<Collider>> parts = new Dictionary<Rigidbody, List<Collider>>(ReferenceEqualityComparer.Instance);
			foreach (Rigidbody rb in bodies)
			{
				List<Collider> own = BodyColliders(rb);
				parts[rb] = own;
				foreach (Collider col in own) owner[col] = rb;
			}

			HashSet<Pair> wasTouching = new HashSet<Pair>(contacts.Select(c => c.pair));
			List<Contact> touching = new List<Contact>();
			HashSet<Pair> touchingSet = new HashSet<Pair>();
			List<Contact> inside = new List<Contact>();
			HashSet<Pair> insideSet = new HashSet<Pair>();
			// Triggers overlapped only part way through a step (a body passing right through).
			List<Pair> passed = new List<Pair>();
			HashSet<Pair> passedSet = new HashSet<Pair>();

			for (int bi = 0; bi < bodies.Count; bi++)
			{
				Rigidbody rb = bodies[bi];
				List<Collider> own = parts[rb];
				List<Collider> solids = new List<Collider>();
				foreach (Collider c in own)
					if (!c.isTrigger) solids.Add(c);
				// Colliders this body meets: not its own, and not those of a moving body already handled
				// this step (that body has met this one already).
				List<Collider> others = new List<Collider>();
				foreach (Collider c in all)
				{
					Rigidbody o;
					if (owner.TryGetValue(c, out o) && (ReferenceEquals(o, rb) || (!o.isKinematic && bodies.IndexOf(o) < bi))) continue;
					others.Add(c);
				}

				// The pairs that met while the body moved this step.
				HashSet<Pair> hit = new HashSet<Pair>();
				if (!rb.isKinematic)
				{
					if (rb.useGravity) rb.velocity += gravity * dt;
					Vector3 move = rb.velocity * dt;
					// Sub-steps short enough that no sub-step moves a body further than its smallest size.
					float smallest = float.MaxValue;
					foreach (Collider col in solids)
					{
						Shape s = ShapeOf(col);
						smallest = Math.Min(smallest, s.sphere ? s.r : Math.Min(s.e.x, Math.Min(s.e.y, s.e.z)));
					}
					smallest = Math.Max(smallest, 1e-3f);
					int n = Math.Max(1, Math.Min(1000, (int)Math.Ceiling(move.magnitude / smallest)));
					float sub = dt / n;
					for (int k = 0; k < n; k++)
					{
						Vector3 before = rb.transform.position;
						rb.transform.position = before + rb.velocity * sub;
						foreach (Collider mine in solids)
							foreach (Collider other in others)
							{
								if (other.isTrigger) continue;
								Shape a = ShapeOf(mine), b = ShapeOf(other);
								if (Separation(a, b) >= 0) continue;
								Vector3 prev = a.c - (rb.transform.position - before);
								PushOut(a, b, prev, out Vector3 normal, out float depth);
								if (depth > 0) rb.transform.position += normal * depth;
								Rigidbody ob;
								owner.TryGetValue(other, out ob);
								Vector3 otherVel = ob != null ? ob.velocity : Vector3.zero;
								Vector3 rel = rb.velocity - otherVel;
								hit.Add(new Pair(mine, other));
								float vn = Vector3.Dot(rel, normal);
								if (vn >= 0) continue;
								float e = Bounciness(mine, other);
								float bounced = -vn * e;
								// What gravity adds over a step or two toward the surface is no bounce: rest.
								float pull = -Vector3.Dot(gravity, normal) * dt * 2f;
								bool rest = bounced < RestSpeed || -vn <= pull;
								Vector3 tangent = rel - normal * vn;
								if (rest)
								{
									bounced = 0;
									// Sliding on the surface: friction takes off speed in proportion to the push.
									float slow = Friction(mine, other) * -vn;
									float t = tangent.magnitude;
									tangent = t <= slow ? Vector3.zero : tangent * ((t - slow) / t);
								}
								rb.velocity = otherVel + tangent + normal * bounced;
							}
						foreach (Collider mine in solids)
							foreach (Collider other in others)
								if (other.isTrigger && Separation(ShapeOf(mine), ShapeOf(other)) < 0 && passedSet.Add(new Pair(mine, other)))
									passed.Add(new Pair(mine, other));
					}
				}

				// Where the body stands at the end of the step.
				foreach (Collider mine in solids)
					foreach (Collider other in others)
					{
						Pair p = new Pair(mine, other);
						float sep = Separation(ShapeOf(mine), ShapeOf(other));
						if (other.isTrigger)
						{
							if (sep < 0 && insideSet.Add(p)) inside.Add(new Contact { pair = p, body = rb });
						}
						else if (!rb.isKinematic && (hit.Contains(p) || (sep < ContactMargin && wasTouching.Contains(p))) && touchingSet.Add(p))
						{
							touching.Add(new Contact { pair = p, body = rb });
						}
					}
			}

			// Messages go out once every body has moved: triggers first, then collisions.
			List<Contact> wereInside = triggers;
			HashSet<Pair> wasInside = new HashSet<Pair>(wereInside.Select(c => c.pair));
			triggers = inside;
			foreach (Contact c in inside)
				if (!wasInside.Contains(c.pair)) SendTrigger(c, "OnTriggerEnter");
			foreach (Pair p in passed)
				if (!wasInside.Contains(p) && !insideSet.Contains(p))
				{
					Contact c = new Contact { pair = p, body = owner[p.body] };
					SendTrigger(c, "OnTriggerEnter");
					SendTrigger(c, "OnTriggerExit");
				}
			foreach (Contact c in wereInside)
				if (!insideSet.Contains(c.pair) && Alive(c)) SendTrigger(c, "OnTriggerExit");

			contacts = touching;
			foreach (Contact c in touching)
				SendCollision(c, wasTouching.Contains(c.pair) ? "OnCollisionStay" : "OnCollisionEnter");
		}

		// Both colliders still in the scene and enabled (a disabled or removed one ends its pairs silently).
		static bool Alive(Contact c) { return c.pair.body.Live && c.pair.other.Live && !c.body.destroyed; }

		static void SendTrigger(Contact c, string message)
		{
			if (!Alive(c)) return;
			c.body.gameObject.SendMessage(message, c.pair.other);
			if (!Alive(c)) return;
			if (!ReferenceEquals(c.pair.other.gameObject, c.body.gameObject)) c.pair.other.gameObject.SendMessage(message, c.pair.body);
		}

		static void SendCollision(Contact c, string message)
		{
			if (!Alive(c)) return;
			GameObject other = c.pair.other.gameObject;
			c.body.gameObject.SendMessage(message, new Collision { gameObject = other });
			if (!Alive(c)) return;
			if (!ReferenceEquals(other, c.body.gameObject)) other.SendMessage(message, new Collision { gameObject = c.body.gameObject });
		}

		// Every collider the ray crosses, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (!(c is Collider col) || !col.Live || !Cast(ray, ShapeOf(col), out float dist)) continue;
					int at = hits.Count;
					while (at > 0 && hits[at - 1].distance > dist) at--;
					hits.Insert(at, new RaycastHit { collider = col, distance = dist });
				}
			}
			return hits.ToArray();
		}

		// Where a ray enters a shape. A ray that starts inside a shape does not hit it, as in Unity.
		static bool Cast(Ray ray, Shape s, out float dist)
		{
			Vector3 o = ray.origin, d = ray.direction;
			dist = 0;
			if (s.sphere)
			{
				Vector3 m = o - s.c;
				float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.r * s.r;
				if (c <= 0) return false;
				float disc = b * b - c;
				if (b > 0 || disc < 0) return false;
				dist = -b - (float)Math.Sqrt(disc);
				return true;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = Comp(o, i), di = Comp(d, i), lo = Comp(s.c, i) - Comp(s.e, i), hi = Comp(s.c, i) + Comp(s.e, i);
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < lo || oi > hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if (near > tmin)
				{
					tmin = near;
					axis = i;
				}
				if (far < tmax) tmax = far;
			}
			if (axis < 0 || tmin > tmax || tmin < 0) return false;
			dist = tmin;
			return true;
		}
	}
}
