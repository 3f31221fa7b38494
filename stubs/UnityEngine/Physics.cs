// Stand-in for Unity 4's Physics and RaycastHit (UnityEngine): ray and sphere casts, overlaps, and
// the fixed step that moves rigidbodies and sends the trigger and collision messages. Every collider
// is taken as its world axis-aligned bounds, which suits this game's z = 0 plane world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		// Tolerance on distances: a start this close to a surface is on it, not inside
		const float Epsilon = 1e-4f;
		// Solid colliders this close count as touching, so a resting body stays in contact
		const float ContactMargin = 0.01f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static List<Contact> contacts = new List<Contact>();

		class Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignored.Clear();
			contacts.Clear();
		}

		#region Queries

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, 0f, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, 0f, direction, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, out hitInfo, distance, layerMask);
		}

		/// <summary>
		/// The enabled colliders on the mask's layers whose box meets the sphere; never null.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
				if (Distance(position, c.bounds) <= radius)
					found.Add(c);
			return found.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		// What Engine.Active<Collider>() gives, enabled and on the mask's layers, the layer tested first
		// since most objects of a scene are not on them
		static IEnumerable<Collider> Candidates(int layerMask)
		{
			foreach (GameObject go in Engine.objects)
				if ((layerMask & (1 << go.layer)) != 0 && !go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed && ((Collider)c).enabled)
							yield return (Collider)c;
		}

		/// <summary>
		/// The nearest collider that the ray (radius 0) or the sphere enters within distance. Triggers
		/// are hit; a collider that the start is inside of, or that the start sphere overlaps, is not.
		/// </summary>
		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length < 1e-6f || distance < 0f)
				return false;
			Vector3 dir = direction / length;
			bool found = false;
			foreach (Collider c in Candidates(layerMask))
			{
				Bounds box = c.bounds;
				float t;
				Vector3 face;
				if (!CastBox(origin, radius, dir, box, out t, out face) || t > distance || (found && t >= hitInfo.distance))
					continue;
				// The point is on the box, the normal from it to the sphere's centre (or the face entered)
				Vector3 centre = origin + dir * t;
				Vector3 point = Closest(centre, box);
				Vector3 normal = centre - point;
				hitInfo = new RaycastHit { point = point, normal = normal.sqrMagnitude > 1e-8f ? normal.normalized : face, distance = t, collider = c };
				found = true;
			}
			return found;
		}

		/// <summary>
		/// How far along dir a sphere of radius r (a point when 0) from o goes before touching box, and
		/// the normal of the face it enters. False when it misses, only slides along it, moves away,
		/// or already overlaps it at the start.
		/// </summary>
		static bool CastBox(Vector3 o, float r, Vector3 dir, Bounds box, out float hit, out Vector3 face)
		{
			hit = 0f;
			face = Vector3.zero;
			if (r > 0f ? Distance(o, box) < r - Epsilon : Inside(o, box))
				return false;
			// Slabs of the box grown by r
			Vector3 min = box.min - Vector3.one * r, max = box.max + Vector3.one * r;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-7f)
				{
					// Parallel to this axis: the start must be within the slab (strictly, unless it is flat)
					bool flat = max[i] - min[i] < Epsilon;
					if (flat ? Math.Abs(o[i] - min[i]) > Epsilon : o[i] <= min[i] + Epsilon || o[i] >= max[i] - Epsilon)
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					face = Vector3.zero;
					face[i] = dir[i] > 0f ? -1f : 1f;
				}
				exit = Math.Min(exit, t2);
			}
			if (enter > exit || exit < Epsilon)
				return false;
			enter = Math.Max(enter, 0f);
			hit = enter;
			if (r <= 0f || Distance(o + dir * enter, box) <= r + Epsilon)
				return true;
			// Entered by a rounded edge or corner: the distance to the box along the line is convex, so
			// find its lowest point, then the first point within r before it
			float lo = enter, hi = exit;
			for (int k = 0; k < 40; k++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (Distance(o + dir * m1, box) < Distance(o + dir * m2, box))
					hi = m2;
				else
					lo = m1;
			}
			if (Distance(o + dir * lo, box) > r)
				return false;
			float before = enter, after = lo;
			for (int k = 0; k < 40; k++)
			{
				float mid = (before + after) * 0.5f;
				if (Distance(o + dir * mid, box) > r)
					before = mid;
				else
					after = mid;
			}
			hit = after;
			return true;
		}

		// Strictly inside the box; on a flat axis (a shape with no depth) being on it is enough
		static bool Inside(Vector3 p, Bounds box)
		{
			Vector3 min = box.min, max = box.max;
			for (int i = 0; i < 3; i++)
				if (max[i] - min[i] < Epsilon ? Math.Abs(p[i] - min[i]) > Epsilon : p[i] <= min[i] + Epsilon || p[i] >= max[i] - Epsilon)
					return false;
			return true;
		}

		static Vector3 Closest(Vector3 p, Bounds box)
		{
			Vector3 min = box.min, max = box.max;
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}

		static float Distance(Vector3 p, Bounds box) { return (p - Closest(p, box)).magnitude; }

		/// <summary>
		/// Whether two boxes overlap by more than -margin on every axis (a positive margin lets them
		/// be that far apart); an axis where either is flat only needs them to touch.
		/// </summary>
		static bool Meets(Bounds a, Bounds b, float margin)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int i = 0; i < 3; i++)
			{
				float m = amax[i] - amin[i] < Epsilon || bmax[i] - bmin[i] < Epsilon ? Math.Max(margin, Epsilon) : margin;
				if (amin[i] >= bmax[i] + m || bmin[i] >= amax[i] + m)
					return false;
			}
			return true;
		}

		#endregion

		#region Step

		/// <summary>
		/// One fixed step: moves the awake non-kinematic bodies, then sends OnTrigger* and
		/// OnCollision* for the pairs that start, go on touching, or part.
		/// </summary>
		internal static void Step(float dt)
		{
			ignored.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
			List<Collider> all = new List<Collider>(Engine.Active<Collider>()).FindAll(c => c.enabled);
			Rigidbody[] owners = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			Bounds[] boxes = all.ConvertAll(c => c.bounds).ToArray();
			foreach (Rigidbody body in Engine.Active<Rigidbody>())
				if (!body.isKinematic && !body.sleeping && !body.destroyed)
					Move(body, dt, all, owners, boxes);

			// Pairs with at least one body, the colliders of one body never pairing together
			boxes = all.ConvertAll(c => c.bounds).ToArray();
			List<Contact> now = new List<Contact>();
			Dictionary<(Collider, Collider), Contact> nowByPair = new Dictionary<(Collider, Collider), Contact>();
			for (int i = 0; i < all.Count; i++)
			{
				if (owners[i] == null)
					continue;
				for (int j = 0; j < all.Count; j++)
				{
					if (j == i || owners[j] == owners[i] || (owners[j] != null && j < i) || ignored.Contains((all[i], all[j])))
						continue;
					bool trigger = all[i].isTrigger || all[j].isTrigger;
					bool touching = trigger ? Meets(boxes[i], boxes[j], -Epsilon)
						: (Dynamic(owners[i]) || Dynamic(owners[j])) && Meets(boxes[i], boxes[j], ContactMargin);
					if (!touching)
						continue;
					Contact contact = new Contact { a = all[i], b = all[j], trigger = trigger };
					now.Add(contact);
					nowByPair[(contact.a, contact.b)] = contact;
					nowByPair[(contact.b, contact.a)] = contact;
				}
			}

			List<Contact> before = contacts;
			contacts = now;
			Dictionary<(Collider, Collider), Contact> beforeByPair = new Dictionary<(Collider, Collider), Contact>();
			foreach (Contact old in before)
			{
				beforeByPair[(old.a, old.b)] = old;
				Contact current;
				// Parted, disabled, deactivated, destroyed, or turned from trigger to solid
				if (!nowByPair.TryGetValue((old.a, old.b), out current) || current.trigger != old.trigger)
					Send(old, "Exit");
			}
			foreach (Contact contact in now)
			{
				Contact old;
				Send(contact, beforeByPair.TryGetValue((contact.a, contact.b), out old) && old.trigger == contact.trigger ? "Stay" : "Enter");
			}
		}

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

		/// <summary>
		/// Gravity and velocity, then out of each solid collider it overlaps (the deepest first, so a
		/// body sliding over joined tiles is not caught on the seam) along the axis of least overlap,
		/// stopping the velocity that goes into it. A body resting on a collider loses sideways speed
		/// to the default material's friction (0.6).
		/// </summary>
		static void Move(Rigidbody body, float dt, List<Collider> all, Rigidbody[] owners, Bounds[] boxes)
		{
			Vector3 v = body.velocity + body.pendingAcceleration * dt;
			if (body.useGravity)
				v += gravity * dt;
			body.pendingAcceleration = Vector3.zero;
			v = body.Constrain(v);
			Vector3 shift = v * dt;
			bool freeX = (body.constraints & RigidbodyConstraints.FreezePositionX) == 0;
			bool freeY = (body.constraints & RigidbodyConstraints.FreezePositionY) == 0;

			bool resting = false;
			List<int> own = new List<int>(), others = new List<int>();
			for (int i = 0; i < all.Count; i++)
			{
				if (owners[i] == body)
				{
					own.Add(i);
					boxes[i].center += shift;
				}
				else if (!all[i].isTrigger)
					others.Add(i);
			}
			for (int pass = 0; pass < 8 && (freeX || freeY); pass++)
			{
				int mine = -1, other = -1;
				float deepest = 0f;
				foreach (int i in own)
					if (!all[i].isTrigger)
						foreach (int j in others)
							if (!ignored.Contains((all[i], all[j])) && Meets(boxes[i], boxes[j], -Epsilon))
							{
								float depth = Overlap(boxes[i], boxes[j], 0) * Overlap(boxes[i], boxes[j], 1);
								if (depth > deepest)
								{
									deepest = depth;
									mine = i;
									other = j;
								}
							}
				if (mine < 0)
					break;
				float ox = Overlap(boxes[mine], boxes[other], 0), oy = Overlap(boxes[mine], boxes[other], 1);
				Vector3 push = freeX && (!freeY || ox < oy)
					? new Vector3(boxes[mine].center.x < boxes[other].center.x ? -ox : ox, 0f, 0f)
					: new Vector3(0f, boxes[mine].center.y < boxes[other].center.y ? -oy : oy, 0f);
				if (v.x * push.x < 0f)
					v.x = 0f;
				if (v.y * push.y < 0f)
					v.y = 0f;
				resting |= push.y > 0f;
				shift += push;
				foreach (int i in own)
					boxes[i].center += push;
			}
			if (resting)
				v.x = Math.Sign(v.x) * Math.Max(0f, Math.Abs(v.x) - 0.6f * gravity.magnitude * dt);
			body.velocity = v;
			body.transform.position += shift;
		}

		static float Overlap(Bounds a, Bounds b, int axis) { return Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]); }

		static void Send(Contact contact, string phase)
		{
			string method = (contact.trigger ? "OnTrigger" : "OnCollision") + phase;
			Tell(contact.a, contact.b, method, contact.trigger);
			Tell(contact.b, contact.a, method, contact.trigger);
		}

		// To the collider's object and, when it is a parent, to the object of its Rigidbody
		static void Tell(Collider self, Collider other, string method, bool trigger)
		{
			if (!self || !self.gameObject)
				return;
			object arg = trigger ? (object)other : new Collision(other);
			Engine.Message(self.gameObject, method, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				Engine.Message(body.gameObject, method, arg);
		}

		#endregion
	}
}
