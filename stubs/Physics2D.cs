// Stands in for Unity's 2D physics: colliders, rigidbodies, raycasts, layers and a small axis-aligned fixed step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode2D { Impulse = 1 }

	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		// The Rigidbody2D on this object or its nearest parent.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D
	{
		public Vector2 offset;
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public RigidbodyConstraints2D constraints;
		public float mass = 1f;
		public float gravityScale = 1f;

		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			velocity = new Vector2(velocity.x + f.x / mass, velocity.y + f.y / mass);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		// As in Unity: the rigidbody's transform when the collider has one, else the collider's.
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Platform" };

		public static int NameToLayer(string name)
		{
			return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		const float Eps = 1e-4f;
		static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);

		// A collider in world space: its axis-aligned box, and the circle for circle colliders.
		struct Shape { public bool circle; public float cx, cy, r, minX, minY, maxX, maxY; }

		public static void ResetAll()
		{
			overlapping.Clear();
			gravity = new Vector2(0f, -9.81f);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = default(RaycastHit2D);
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			if (len == 0f) return best;
			float dx = direction.x / len, dy = direction.y / len, bestT = float.PositiveInfinity;
			foreach (Collider2D c in LiveColliders())
			{
				int layer = c.gameObject.layer;
				if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
				Shape s = ShapeOf(c);
				float t = s.circle ? RayCircle(origin.x, origin.y, dx, dy, s) : RayBox(origin.x, origin.y, dx, dy, s);
				if (t < 0f || t > distance || t >= bestT) continue;
				bestT = t;
				// The hit holds only the collider and its rigidbody. Unity's RaycastHit2D also
				// carries the point, normal, distance and fraction.
				best = new RaycastHit2D { collider = c, rigidbody = c.attachedRigidbody };
			}
			return best;
		}

		// One fixed step: move dynamic bodies (stopping on solid colliders), then send OnTriggerEnter2D for new overlaps.
		public static void Simulate(float dt)
		{
			List<Collider2D> cols = LiveColliders();
			var bodies = new List<Rigidbody2D>();
			foreach (GameObject go in GameObject.All.ToArray())
				if (go != null && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Rigidbody2D rb && rb != null) bodies.Add(rb);
			var rbs = new Rigidbody2D[cols.Count];
			for (int i = 0; i < cols.Count; i++) rbs[i] = cols[i].attachedRigidbody;

			foreach (Rigidbody2D rb in bodies) Move(rb, cols, rbs, dt);

			var shapes = new Shape[cols.Count];
			for (int i = 0; i < cols.Count; i++) shapes[i] = ShapeOf(cols[i]);
			var now = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					// No rigidbody is needed for a trigger pair here. In Unity, two colliders with
					// no Rigidbody2D between them raise no trigger message.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (rbs[i] != null && ReferenceEquals(rbs[i], rbs[j])) continue;
					if (!Overlap(shapes[i], shapes[j])) continue;
					now.Add((a, b));
					if (!overlapping.Contains((a, b)) && !overlapping.Contains((b, a))) entered.Add((a, b));
				}
			overlapping = now;
			// Only OnTriggerEnter2D is sent here. Unity also sends OnTriggerStay2D and
			// OnTriggerExit2D for triggers, and OnCollision messages for solid contacts, which
			// this stub never sends.
			foreach (var (a, b) in entered)
			{
				SendEnter(a, b);
				SendEnter(b, a);
			}
		}

		static void SendEnter(Collider2D self, Collider2D other)
		{
			Engine.Send(self.gameObject, "OnTriggerEnter2D", other);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.gameObject, self.gameObject)) Engine.Send(rb.gameObject, "OnTriggerEnter2D", other);
		}

		static List<Collider2D> LiveColliders()
		{
			var list = new List<Collider2D>();
			foreach (GameObject go in GameObject.All.ToArray())
				if (go != null && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D col && col != null && col.enabled) list.Add(col);
			return list;
		}

		static Shape ShapeOf(Collider2D c)
		{
			Transform t = c.transform;
			Vector3 p = t.position, sc = t.lossyScale;
			var s = new Shape();
			if (c is CircleCollider2D cc)
			{
				s.circle = true;
				s.cx = p.x + cc.offset.x * sc.x;
				s.cy = p.y + cc.offset.y * sc.y;
				s.r = cc.radius * Math.Max(Math.Abs(sc.x), Math.Abs(sc.y));
				s.minX = s.cx - s.r; s.maxX = s.cx + s.r; s.minY = s.cy - s.r; s.maxY = s.cy + s.r;
			}
			else if (c is BoxCollider2D bc)
			{
				float cx = p.x + bc.offset.x * sc.x, cy = p.y + bc.offset.y * sc.y;
				float hx = Math.Abs(bc.size.x * sc.x) * 0.5f, hy = Math.Abs(bc.size.y * sc.y) * 0.5f;
				s.minX = cx - hx; s.maxX = cx + hx; s.minY = cy - hy; s.maxY = cy + hy;
			}
			else
			{
				s.minX = s.maxX = p.x; s.minY = s.maxY = p.y;
			}
			return s;
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.circle && b.circle)
			{
				float dx = a.cx - b.cx, dy = a.cy - b.cy, r = a.r + b.r;
				return dx * dx + dy * dy < r * r;
			}
			if (b.circle) { Shape t = a; a = b; b = t; }
			if (a.circle)
			{
				float dx = a.cx - Math.Clamp(a.cx, b.minX, b.maxX), dy = a.cy - Math.Clamp(a.cy, b.minY, b.maxY);
				return dx * dx + dy * dy < a.r * a.r;
			}
			return a.minX < b.maxX && b.minX < a.maxX && a.minY < b.maxY && b.minY < a.maxY;
		}

		static void Move(Rigidbody2D rb, List<Collider2D> cols, Rigidbody2D[] rbs, float dt)
		{
			// FreezeRotation is never read, because bodies here don't rotate. In Unity a body
			// turns unless it is set.
			bool fx = (rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
			bool fy = (rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
			float k = rb.gravityScale * dt;
			float vx = fx ? 0f : rb.velocity.x + gravity.x * k;
			float vy = fy ? 0f : rb.velocity.y + gravity.y * k;
			rb.velocity = new Vector2(vx, vy);
			if (fx && fy) return;
			// Solid contacts use each collider's axis-aligned box, so a circle blocks as its
			// bounding square, with no friction or bounce. Unity resolves circles as circles and
			// applies friction and bounce.
			var own = new List<Shape>();
			var solid = new List<Shape>();
			for (int i = 0; i < cols.Count; i++)
			{
				if (cols[i].isTrigger) continue;
				if (ReferenceEquals(rbs[i], rb)) own.Add(ShapeOf(cols[i]));
				else solid.Add(ShapeOf(cols[i]));
			}
			float dx = vx * dt, dy = vy * dt;
			// A rising body moves up first, so a ledge lower than the step's rise beside it doesn't stop it sideways.
			bool up = dy > 0f;
			if (up && Sweep(own, solid, ref dy, false)) vy = 0f;
			for (int i = 0; up && i < own.Count; i++) { Shape s = own[i]; s.minY += dy; s.maxY += dy; own[i] = s; }
			if (Sweep(own, solid, ref dx, true)) vx = 0f;
			for (int i = 0; i < own.Count; i++) { Shape s = own[i]; s.minX += dx; s.maxX += dx; own[i] = s; }
			if (!up && Sweep(own, solid, ref dy, false)) vy = 0f;
			rb.velocity = new Vector2(vx, vy);
			if (dx == 0f && dy == 0f) return;
			Vector3 p = rb.transform.position;
			rb.transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
		}

		// Shortens d so that no own box enters a solid box along one axis; true when something was hit.
		static bool Sweep(List<Shape> own, List<Shape> solid, ref float d, bool xAxis)
		{
			bool hit = false;
			if (d == 0f) return false;
			foreach (Shape b in own)
				foreach (Shape o in solid)
				{
					float bMin = xAxis ? b.minX : b.minY, bMax = xAxis ? b.maxX : b.maxY;
					float oMin = xAxis ? o.minX : o.minY, oMax = xAxis ? o.maxX : o.maxY;
					float across = xAxis ? Math.Min(b.maxY, o.maxY) - Math.Max(b.minY, o.minY) : Math.Min(b.maxX, o.maxX) - Math.Max(b.minX, o.minX);
					if (across <= Eps) continue;
					if (d > 0f && oMin >= bMax - Eps && bMax + d > oMin) { d = Math.Max(0f, oMin - bMax); hit = true; }
					else if (d < 0f && oMax <= bMin + Eps && bMin + d < oMax) { d = Math.Min(0f, oMax - bMin); hit = true; }
				}
			return hit;
		}

		static float RayBox(float ox, float oy, float dx, float dy, Shape s)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			if (!Slab(ox, dx, s.minX, s.maxX, ref tmin, ref tmax) || !Slab(oy, dy, s.minY, s.maxY, ref tmin, ref tmax)) return -1f;
			return tmin;
		}

		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (d == 0f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			tmin = Math.Max(tmin, t1);
			tmax = Math.Min(tmax, t2);
			return tmin <= tmax;
		}

		static float RayCircle(float ox, float oy, float dx, float dy, Shape s)
		{
			float mx = ox - s.cx, my = oy - s.cy, c = mx * mx + my * my - s.r * s.r;
			if (c <= 0f) return 0f;
			float b = mx * dx + my * dy, disc = b * b - c;
			if (b > 0f || disc < 0f) return -1f;
			return -b - (float)Math.Sqrt(disc);
		}

		// Pairs are keyed by identity (Unity's == treats every destroyed object as equal).
		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public static readonly PairComparer Instance = new PairComparer();
			public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) { return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2); }
			public int GetHashCode((Collider2D, Collider2D) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
		}
	}
}
